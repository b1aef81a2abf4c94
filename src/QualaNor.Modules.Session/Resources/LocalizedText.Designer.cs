namespace QualaNor.Modules.Session.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class LocalizedText {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedText() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QualaNor.Modules.Session.Resources.LocalizedText", typeof(LocalizedText).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Allows the user to edit telemetry sessions..
        /// </summary>
        public static string CanEditTelemetrySessionsCapability_Description {
            get {
                return ResourceManager.GetString("CanEditTelemetrySessionsCapability_Description", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Can edit telemetry sessions..
        /// </summary>
        public static string CanEditTelemetrySessionsCapability_DisplayName {
            get {
                return ResourceManager.GetString("CanEditTelemetrySessionsCapability_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Allows the user to view telemetry sessions..
        /// </summary>
        public static string CanViewTelemetrySessionsCapability_Description {
            get {
                return ResourceManager.GetString("CanViewTelemetrySessionsCapability_Description", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Can view telemetry sessions..
        /// </summary>
        public static string CanViewTelemetrySessionsCapability_DisplayName {
            get {
                return ResourceManager.GetString("CanViewTelemetrySessionsCapability_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SensorType.
        /// </summary>
        public static string Download_SensorColumn_SensorType {
            get {
                return ResourceManager.GetString("Download_SensorColumn_SensorType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sessions.
        /// </summary>
        public static string MenuItem_TelemetrySessions_Title {
            get {
                return ResourceManager.GetString("MenuItem_TelemetrySessions_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Session.
        /// </summary>
        public static string SystemMenuName_Session {
            get {
                return ResourceManager.GetString("SystemMenuName_Session", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Session.
        /// </summary>
        public static string TelemetrySession_Edit_Title {
            get {
                return ResourceManager.GetString("TelemetrySession_Edit_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Oh no!.
        /// </summary>
        public static string TelemetrySession_Index_Empty_PrimaryMessage {
            get {
                return ResourceManager.GetString("TelemetrySession_Index_Empty_PrimaryMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Looks like our wires got crossed and we can&apos;t find any sessions.&lt;br /&gt;Please try adjusting your filters..
        /// </summary>
        public static string TelemetrySession_Index_Empty_SecondaryMessage {
            get {
                return ResourceManager.GetString("TelemetrySession_Index_Empty_SecondaryMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From: {0:dd MMM yyyy HH:mm}.
        /// </summary>
        public static string TelemetrySession_Index_FilterName_From {
            get {
                return ResourceManager.GetString("TelemetrySession_Index_FilterName_From", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From: {0:dd MMM yyyy HH:mm} - To: {1:dd MMM yyyy HH:mm}.
        /// </summary>
        public static string TelemetrySession_Index_FilterName_FromTo {
            get {
                return ResourceManager.GetString("TelemetrySession_Index_FilterName_FromTo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To: {0:dd MMM yyyy HH:mm}.
        /// </summary>
        public static string TelemetrySession_Index_FilterName_To {
            get {
                return ResourceManager.GetString("TelemetrySession_Index_FilterName_To", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Zone: {0}.
        /// </summary>
        public static string TelemetrySession_Index_FilterName_Zone {
            get {
                return ResourceManager.GetString("TelemetrySession_Index_FilterName_Zone", resourceCulture);
            }
        }
    }
}
