/*
 * Plain view model for a parsed license. Attributes mark which properties are shown with localized
 * labels and which are hidden, and Signature is also left out of JSON serialization. None is a
 * lazily created static placeholder for the case where no key exists.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.Resources;
using System;

namespace QualaNor.Core.Authentication
{
    [JSViewModel]
    public class LicenseInfo
    {
        [Display("LicenseInfo_LicensedTo", typeof(LocalizedText))]
        public string LicensedTo { get; set; }

        [Display("LicenseInfo_Expires", typeof(LocalizedText))]
        public DateTime Expires { get; set; }

        [Display("LicenseInfo_Modules", typeof(LocalizedText))]
        public string[] Modules { get; set; }

        [Display("LicenseInfo_ShowProductBranding", typeof(LocalizedText))]
        public bool ShowProductBranding { get; set; }

        [Hidden]
        public string LicenseKey { get; set; }

        [Hidden]
        public bool IsValid { get; set; }

        /// <summary>
        /// Written only within the assembly: by TryParse and by None. An empty array is what makes
        /// TryParse report success.
        /// </summary>
        [Hidden]
        public string[] ValidationErrors { get; internal set; }

        [Hidden]
        public string ApplicationVersion { get; set; }

        [Hidden]
        public string BrandedProductName { get; set; }

        [Hidden]
        public string HostSystemName { get; set; }

        [Display("LicenseInfo_IsTelemetryEnabled", typeof(LocalizedText))]
        public bool IsTelemetryEnabled { get; set; }

        [Display("LicenseInfo_IsDemoModeSupported", typeof(LocalizedText))]
        public bool IsDemoModeSupported { get; set; }

        [Display("LicenseInfo_LimitToSensorTypes", typeof(LocalizedText))]
        public string[] LimitToSensorTypes { get; set; }

        /// <summary>
        /// For all four Max* limits, null means unlimited. IsMaxValueDowngraded relies on this,
        /// treating a move from unlimited to any number as a downgrade.
        /// </summary>
        [Display("LicenseInfo_MaxCustomers", typeof(LocalizedText))]
        public int? MaxCustomers { get; set; }

        [Display("LicenseInfo_MaxUsers", typeof(LocalizedText))]
        public int? MaxUsers { get; set; }

        [Display("LicenseInfo_MaxSensors", typeof(LocalizedText))]
        public int? MaxSensors { get; set; }

        [Display("LicenseInfo_MaxConcurrentConnections", typeof(LocalizedText))]
        public int? MaxConcurrentConnections { get; set; }

        [Display("LicenseInfo_BraviTraOnboardingUrl", typeof(LocalizedText))]
        public string BraviTraOnboardingUrl { get; set; }

        [Display("LicenseInfo_Themes", typeof(LocalizedText))]
        public string[] Themes { get; set; }

        [Hidden]
        [JsonIgnore]
        public string Signature { get; internal set; }

        [Hidden]
        public static LicenseInfo None {
            get
            {
                // Created once and then reused, so every caller shares one instance, and
                // IsDowngrade's reference check depends on that. Each read reassigns
                // ValidationErrors to the no-license message, which overwrites any change a caller
                // made to it.
                none ??= new LicenseInfo
                {
                    ApplicationVersion = typeof(LicenseInfo).Assembly.GetName().Version.ToString(4),
                    ShowProductBranding = LicenseHelper.DEFAULT_SHOW_PRODUCT_BRANDING
                };
                none.ValidationErrors = [LocalizedText.LicenseInfo_NoLicenseKey];
                return none;
            }
        }
        private static LicenseInfo? none;
    }
}
