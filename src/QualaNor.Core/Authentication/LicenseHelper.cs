/*
 * Resolves which license is in force and turns license XML into LicenseInfo objects. A license
 * supplied through the licensing options, as base64-encoded UTF-8 XML, is parsed once in the
 * constructor. When it parses successfully, it takes precedence over every per-domain license.
 * Otherwise GetLicense reads the Domain from a fresh service scope and caches the parsed domain
 * key in the static LicenseInfoCache, keyed by domain ID. UpdateLicense validates a new key,
 * writes it to the database row and to the scoped Domain, then evicts the cache entry so the next
 * GetLicense call reparses it. IsDowngrade compares two licenses by sensor types, modules and
 * numeric limits.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Licensing;
using Sylenix.Licensing.Portable.Validation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace QualaNor.Core.Authentication
{
    public class LicenseHelper : ILicenseHelper
    {
        /// <summary>
        /// Static, so the cache is shared by every LicenseHelper instance and outlives the scopes
        /// that filled it. Entries are evicted only by UpdateLicense.
        /// </summary>
        internal static readonly ThreadSafeDictionary<Guid, LicenseInfo> LicenseInfoCache = new ThreadSafeDictionary<Guid, LicenseInfo>();

        /// <summary>
        /// Set only when the configured license parses with no validation errors. An invalid
        /// configured license leaves this null, and per-domain licenses are used instead.
        /// </summary>
        private readonly LicenseInfo appSettingsLicense;
        private readonly IServiceScopeFactory serviceScopeFactory;

        public const bool DEFAULT_IS_DEMO_MODE_SUPPORTED = false;
        public const bool DEFAULT_IS_TELEMETRY_ENABLED = true;
        public const bool DEFAULT_SHOW_PRODUCT_BRANDING = true;

        public LicenseHelper(IOptions<LicensingOptions> licensingOptionsAccessor, IServiceScopeFactory serviceScopeFactory)
        {
            // value in appsettings
            string? license = licensingOptionsAccessor?.Value?.License;
            // Convert.FromBase64String throws FormatException on text that is not base64, so a
            // malformed configured value makes construction fail rather than falling back.
            if (!string.IsNullOrEmpty(license))
            {
                byte[] licenseBytes = Convert.FromBase64String(license);
                string licenseXml = Encoding.UTF8.GetString(licenseBytes);
                if (TryParse(licenseXml, out LicenseInfo parsedLicense))
                    appSettingsLicense = parsedLicense;
            }

            this.serviceScopeFactory = serviceScopeFactory;
        }

        public LicenseInfo GetLicense()
        {
            // supplied in appsettings
            if (appSettingsLicense is not null)
                return appSettingsLicense;

            using IServiceScope scope = serviceScopeFactory.CreateScope();
            Domain? domain = scope.ServiceProvider.GetService<Domain>();
            // When no Domain is registered in the scope, the key falls back to Guid.Empty. All
            // such calls therefore share one entry, which holds LicenseInfo.None.
            return LicenseInfoCache.GetOrAdd(domain?.ID ?? Guid.Empty, key =>
            {
                LicenseInfo licenseInfo = LicenseInfo.None;
                // The TryParse result is ignored here. A key that fails validation is still cached
                // as its LicenseInfo with ValidationErrors filled in, not as None. A blank or
                // whitespace-only key stays None.
                if (domain is not null && !string.IsNullOrWhiteSpace(domain.LicenseKey))
                    TryParse(domain.LicenseKey, out licenseInfo);
                return licenseInfo;
            });
        }

        /// <summary>
        /// Only a key that validates is persisted. For an invalid key, newLicense still carries the
        /// validation errors and nothing is saved.
        /// </summary>
        public bool UpdateLicense(string licenseKey, out LicenseInfo newLicense)
        {
            bool licenseValid = TryParse(licenseKey, out newLicense);
            if (licenseValid)
            {
                // save license key
                using IServiceScope scope = serviceScopeFactory.CreateScope();
                Domain? domain = scope.ServiceProvider.GetService<Domain>();
                using (var dbContext = new DomainDbContext(scope.ServiceProvider))
                {
                    Domain? dbDomain = dbContext.Domains.Find(domain!.ID);
                    dbDomain!.LicenseKey = licenseKey;
                    dbContext.SaveChanges();
                }
                // Updating the scoped Domain as well keeps code in this scope consistent with the
                // database. Removing the cache entry afterwards forces the next GetLicense call to
                // reparse domain.LicenseKey.
                domain.LicenseKey = licenseKey;
                LicenseInfoCache.Remove(domain.ID);
            }
            return licenseValid;
        }

        public bool IsDowngrade(LicenseInfo existingLicense, LicenseInfo newLicense)
        {
            bool isDowngrade = false;
            // When the existing license is null or the None instance, the result is never a
            // downgrade, so a first license is always accepted. LicenseInfo does not override
            // Equals here, so this is a reference comparison with the single None instance.
            if (!LicenseInfo.None.Equals(existingLicense) && existingLicense is not null)
            {
                using IServiceScope licensingScope = serviceScopeFactory.CreateScope();
                ISensorTypeAccessor sensorTypeAccessor = licensingScope.ServiceProvider.GetRequiredService<ISensorTypeAccessor>();
                IReadOnlyCollection<SensorType> systemSensorTypes = sensorTypeAccessor.SystemSensorTypes;
                string[] systemSensorTypeNames = systemSensorTypes.Select(m => m.Name).ToArray();
                // Sensor Types
                string[] oldLimitToSensorTypes = existingLicense.LimitToSensorTypes is not null && existingLicense.LimitToSensorTypes.Any() ? existingLicense.LimitToSensorTypes : systemSensorTypeNames;
                string[] newLimitToSensorTypes = newLicense.LimitToSensorTypes is not null && newLicense.LimitToSensorTypes.Any() ? newLicense.LimitToSensorTypes : systemSensorTypeNames;
                if (oldLimitToSensorTypes.Except(newLimitToSensorTypes).Any()) isDowngrade = true;
                // Unlike sensor types, a null module list means no modules. Any old module missing
                // from the new list counts as a downgrade.
                string[] oldModules = existingLicense.Modules ?? Array.Empty<string>();
                string[] newModules = newLicense.Modules ?? Array.Empty<string>();
                if (oldModules.Except(newModules).Any()) isDowngrade = true;
                // Each check can only set the flag, never clear it, so a single lost limit makes
                // the whole result a downgrade.
                if (IsMaxValueDowngraded(existingLicense.MaxCustomers, newLicense.MaxCustomers)) isDowngrade = true;
                if (IsMaxValueDowngraded(existingLicense.MaxUsers, newLicense.MaxUsers)) isDowngrade = true;
                if (IsMaxValueDowngraded(existingLicense.MaxSensors, newLicense.MaxSensors)) isDowngrade = true;
                if (IsMaxValueDowngraded(existingLicense.MaxConcurrentConnections, newLicense.MaxConcurrentConnections)) isDowngrade = true;
            }
            return isDowngrade;
        }

        /// <summary>
        /// From a bizops perspective a value that goes from a non-null value to null is a "downgrade".
        /// This is because null is basically infinity, so limiting something from infinity to anything is actually a downgrade.
        /// </summary>
        private static bool IsMaxValueDowngraded(int? oldValue, int? newValue)
        {
            bool isDowngrade = false;
            // Examples: 10 to 5 is a downgrade, null to 100 is a downgrade, 5 to 10 is not, 10 to
            // null is not, and null to null is not.
            if (newValue is not null && (oldValue is null || oldValue > newValue))
            {
                isDowngrade = true;
            }

            return isDowngrade;
        }

        public static bool TryParse(string licenseXml, out LicenseInfo licenseInfo)
        {
            bool success = false;
            if (!string.IsNullOrEmpty(licenseXml))
            {
                // The version of this assembly is passed to validation and also recorded in
                // ApplicationVersion as a four-part string.
                Version? appVersion = typeof(LicenseHelper).Assembly.GetName().Version;
                try
                {
                    // Only XmlException is caught below. Any other exception from validation or
                    // from reading the license propagates to the caller.
                    LicenseValidationResult result = LicenseManager.Validate(licenseXml, "QualaNor", appVersion);
                    // Comma-separated features are trimmed and empty entries dropped, so "A, ,B"
                    // becomes ["A","B"]. A missing feature gives a null list. Limits that are
                    // absent or not integers become null, meaning no limit. Booleans that don't
                    // parse fall back to the class defaults.
                    licenseInfo = new LicenseInfo
                    {
                        IsValid = result.IsValid,
                        ValidationErrors = result.ValidationFailures.ToArray().Select(m => m.Message).ToArray(),
                        LicensedTo = result.License.Customer.Name,
                        Expires = result.License.Expiration,
                        Modules = result.License.ProductFeatures.Get("Modules")?.Split(',').Select(m => m.Trim()).Where(m => !string.IsNullOrEmpty(m)).ToArray(),
                        LicenseKey = licenseXml,
                        ApplicationVersion = appVersion?.ToString(4),
                        ShowProductBranding = bool.TryParse(result.License.ProductFeatures.Get("ShowProductBranding"), out bool showProductBranding) ? showProductBranding : true,
                        LimitToSensorTypes = result.License.ProductFeatures.Get("LimitToSensorTypes")?.Split(',').Select(m => m.Trim()).Where(m => !string.IsNullOrEmpty(m)).ToArray(),
                        MaxCustomers = int.TryParse(result.License.ProductFeatures.Get("MaxCustomers"), out int value) ? value : (int?)null,
                        MaxSensors = int.TryParse(result.License.ProductFeatures.Get("MaxSensors"), out value) ? value : null,
                        MaxUsers = int.TryParse(result.License.ProductFeatures.Get("MaxUsers"), out value) ? value : null,
                        MaxConcurrentConnections = int.TryParse(result.License.ProductFeatures.Get("MaxConcurrentConnections"), out value) ? value : null,
                        BrandedProductName = result.License.ProductFeatures.Get("BrandedProductName") ?? string.Empty,
                        HostSystemName = result.License.ProductFeatures.Get("HostSystemName") ?? string.Empty,
                        IsTelemetryEnabled = bool.TryParse(result.License.ProductFeatures.Get("IsTelemetryEnabled"), out bool value2) ? value2 : DEFAULT_IS_TELEMETRY_ENABLED,
                        IsDemoModeSupported = bool.TryParse(result.License.ProductFeatures.Get("IsDemoModeSupported"), out value2) ? value2: DEFAULT_IS_DEMO_MODE_SUPPORTED,
                        BraviTraOnboardingUrl = result.License.ProductFeatures.Get("BraviTraOnboardingUrl") ?? string.Empty,
                        Themes = result.License.ProductFeatures.Get("Themes")?.Split(',').Select(m => m.Trim()).Where(m => !string.IsNullOrEmpty(m)).ToArray(),
                        Signature = result.License.Signature
                    };
                    // Success is decided by whether any validation errors exist, not by the
                    // IsValid flag copied from the result.
                    success = !licenseInfo.ValidationErrors.Any();
                }
                catch (XmlException)
                {
                    // Malformed XML yields a result that holds only the format error, the version
                    // and branding. All other fields keep their defaults.
                    licenseInfo = new LicenseInfo
                    {
                        ValidationErrors = [LocalizedText.LicenseInfo_InvalidLicenseKeyFormat],
                        ApplicationVersion = appVersion?.ToString(4),
                        ShowProductBranding = DEFAULT_SHOW_PRODUCT_BRANDING,
                    };
                    success = false;
                }
            }
            else
            {
                // Empty input returns the shared None instance and reports failure.
                licenseInfo = LicenseInfo.None;
                success = false;
            }
            return success;
        }

        #region Convenience methods
        /// <summary>
        /// Each call resolves the license again through GetLicense, which returns either the
        /// configured license or the cached per-domain one.
        /// </summary>
        public bool AnyLicensedSensors() => GetLicense().AnyLicensedSensors();
        public bool IsSensorTypeLicensed(SensorType sensorType) => GetLicense().IsSensorTypeLicensed(sensorType);
        #endregion
    }
}
