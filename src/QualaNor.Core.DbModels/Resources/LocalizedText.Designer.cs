namespace QualaNor.Core.DbModels.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class LocalizedText {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedText() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QualaNor.Core.DbModels.Resources.LocalizedText", typeof(LocalizedText).Assembly);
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
        
        public static string DoseLimitPeriod_Day {
            get {
                return ResourceManager.GetString("DoseLimitPeriod_Day", resourceCulture);
            }
        }
        
        public static string DoseLimitPeriod_Month {
            get {
                return ResourceManager.GetString("DoseLimitPeriod_Month", resourceCulture);
            }
        }
        
        public static string DoseLimitPeriod_Quarter {
            get {
                return ResourceManager.GetString("DoseLimitPeriod_Quarter", resourceCulture);
            }
        }
        
        public static string DoseLimitPeriod_Year {
            get {
                return ResourceManager.GetString("DoseLimitPeriod_Year", resourceCulture);
            }
        }
        
        public static string DoseProfileConfiguration_Always {
            get {
                return ResourceManager.GetString("DoseProfileConfiguration_Always", resourceCulture);
            }
        }
        
        public static string DoseProfileConfiguration_Always_Description {
            get {
                return ResourceManager.GetString("DoseProfileConfiguration_Always_Description", resourceCulture);
            }
        }
        
        public static string DoseProfileConfiguration_Never {
            get {
                return ResourceManager.GetString("DoseProfileConfiguration_Never", resourceCulture);
            }
        }
        
        public static string DoseProfileConfiguration_Never_Description {
            get {
                return ResourceManager.GetString("DoseProfileConfiguration_Never_Description", resourceCulture);
            }
        }
        
        public static string DoseProfileConfiguration_OnDoseAlarm {
            get {
                return ResourceManager.GetString("DoseProfileConfiguration_OnDoseAlarm", resourceCulture);
            }
        }
        
        public static string DoseProfileConfiguration_OnDoseAlarm_Description {
            get {
                return ResourceManager.GetString("DoseProfileConfiguration_OnDoseAlarm_Description", resourceCulture);
            }
        }
        
        public static string Gender_Female {
            get {
                return ResourceManager.GetString("Gender_Female", resourceCulture);
            }
        }
        
        public static string Gender_Male {
            get {
                return ResourceManager.GetString("Gender_Male", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordType_Adjustment {
            get {
                return ResourceManager.GetString("IssueReturnRecordType_Adjustment", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordType_Electronic {
            get {
                return ResourceManager.GetString("IssueReturnRecordType_Electronic", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordType_ElectronicAlarmUpdate {
            get {
                return ResourceManager.GetString("IssueReturnRecordType_ElectronicAlarmUpdate", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordType_ElectronicCheckIn {
            get {
                return ResourceManager.GetString("IssueReturnRecordType_ElectronicCheckIn", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordType_Manual {
            get {
                return ResourceManager.GetString("IssueReturnRecordType_Manual", resourceCulture);
            }
        }
    }
}
