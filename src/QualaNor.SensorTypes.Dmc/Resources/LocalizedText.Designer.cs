namespace QualaNor.SensorTypes.Dmc.Resources {
    using System.Diagnostics;

    using System.Resources;
    using System.Globalization;
    using System.CodeDom.Compiler;
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [DebuggerNonUserCode()]
    public class LocalizedText
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal LocalizedText() {
        }
        
        /// <summary>
        ///    Returns the cached ResourceManager instance used by this class.
        ///</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QualaNor.SensorTypes.Dmc.Resources.LocalizedText", typeof(LocalizedText).Assembly);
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
        /// Localized &quot;Device Status&quot;
        /// </summary>
        public static string DmcResult_DeviceStatus {
            get {
                return ResourceManager.GetString("DmcResult_DeviceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Is Alarmed&quot;
        /// </summary>
        public static string DmcResult_IsAlarmed {
            get {
                return ResourceManager.GetString("DmcResult_IsAlarmed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Is Alt Protocol Mode Enabled&quot;
        /// </summary>
        public static string DmcResult_IsAltProtocolModeEnabled {
            get {
                return ResourceManager.GetString("DmcResult_IsAltProtocolModeEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Is Faulted&quot;
        /// </summary>
        public static string DmcResult_IsFaulted {
            get {
                return ResourceManager.GetString("DmcResult_IsFaulted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Is Issued&quot;
        /// </summary>
        public static string DmcResult_IsIssued {
            get {
                return ResourceManager.GetString("DmcResult_IsIssued", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Is Telemetry Enabled&quot;
        /// </summary>
        public static string DmcResult_IsTelemetryEnabled {
            get {
                return ResourceManager.GetString("DmcResult_IsTelemetryEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Model&quot;
        /// </summary>
        public static string DmcResult_Model {
            get {
                return ResourceManager.GetString("DmcResult_Model", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Task ID&quot;
        /// </summary>
        public static string DmcResult_TaskId {
            get {
                return ResourceManager.GetString("DmcResult_TaskId", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Wearer ID&quot;
        /// </summary>
        public static string DmcResult_WearerId {
            get {
                return ResourceManager.GetString("DmcResult_WearerId", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Wearer Name&quot;
        /// </summary>
        public static string DmcResult_WearerName {
            get {
                return ResourceManager.GetString("DmcResult_WearerName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Dose Profile Interval&quot;
        /// </summary>
        public static string DmcSettings_DoseProfileInterval {
            get {
                return ResourceManager.GetString("DmcSettings_DoseProfileInterval", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;1 hour&quot;
        /// </summary>
        public static string DoseProfileInterval_OneHour {
            get {
                return ResourceManager.GetString("DoseProfileInterval_OneHour", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;1 minute&quot;
        /// </summary>
        public static string DoseProfileInterval_OneMinute {
            get {
                return ResourceManager.GetString("DoseProfileInterval_OneMinute", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;10 minutes&quot;
        /// </summary>
        public static string DoseProfileInterval_TenMinutes {
            get {
                return ResourceManager.GetString("DoseProfileInterval_TenMinutes", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;10 seconds&quot;
        /// </summary>
        public static string DoseProfileInterval_TenSeconds {
            get {
                return ResourceManager.GetString("DoseProfileInterval_TenSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;24 hours&quot;
        /// </summary>
        public static string DoseProfileInterval_TwentyFourHours {
            get {
                return ResourceManager.GetString("DoseProfileInterval_TwentyFourHours", resourceCulture);
            }
        }
        
        /// <summary>
        /// Localized &quot;Is Telemetry Enabled&quot;
        /// </summary>
        public static string IsTelemetryEnabled {
            get {
                return ResourceManager.GetString("IsTelemetryEnabled", resourceCulture);
            }
        }
    }
}
