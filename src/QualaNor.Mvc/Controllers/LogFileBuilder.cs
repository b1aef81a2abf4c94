/*
 * Builds a plain-text header describing the running application, for the start of a downloaded log
 * file. GetHeader wraps GetHeaderContents in banner lines and adds a timestamp and a SHA-256
 * checksum of the contents. The contents come from the injected host, storage, database, license,
 * sensor, provider and module services, from process and runtime information, and from optional
 * configuration. Configuration-derived lines are summarised by helpers that swallow their own
 * exceptions and return empty text, so a malformed section drops its line instead of failing the
 * header. Endpoint values pass through key-based masking and Redact before being written.
 */
using Microsoft.Extensions.Configuration;
using QualaNor.Modules;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Builds a detailed header for the downloaded application log file.
    /// Includes environment info, version details, runtime configuration, container/host info, and feature flags.
    /// Sensitive values are redacted.
    /// </summary>
    public class LogFileBuilder
    {
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment env;
        private readonly Microsoft.AspNetCore.Hosting.Server.IServer server;
        private readonly ITableStorage tableStorage;
        /// <summary>
        /// Taken from the accessor's SensorTypes at construction, so later changes to the accessor
        /// are not seen here.
        /// </summary>
        private readonly IEnumerable<SensorType> sensorTypes;
        private readonly IEnumerable<Providers.Provider> providers;
        private readonly IEnumerable<IModuleRegistration> moduleRegistrations;
        private readonly Core.Authentication.ILicenseHelper licenseHelper;
        private readonly Core.Database.CoreDbContext db;
        /// <summary>
        /// May hold null despite the non-nullable type; GetHeaderContents checks for null before
        /// reading any configuration lines.
        /// </summary>
        private readonly IConfiguration configuration;




        /// <summary>
        /// Constructs the log builder with required contextual services.
        /// </summary>
        public LogFileBuilder(
            Microsoft.AspNetCore.Hosting.IWebHostEnvironment env,
            Microsoft.AspNetCore.Hosting.Server.IServer server,
            ITableStorage tableStorage,
            ISensorTypeAccessor sensorTypeAccessor,
            IEnumerable<Providers.Provider> providers,
            IEnumerable<IModuleRegistration> moduleRegistrations,
            Core.Authentication.ILicenseHelper licenseHelper,
            Core.Database.CoreDbContext coreDbContext,
            IConfiguration? configuration = null)
        {
            this.env = env;
            this.server = server;
            this.tableStorage = tableStorage;
            // Null collections are replaced with empty sequences so the LINQ projections in
            // GetHeaderContents can enumerate them without null checks.
            this.sensorTypes = sensorTypeAccessor.SensorTypes ?? Enumerable.Empty<SensorType>();
            this.providers = providers ?? Enumerable.Empty<Providers.Provider>();
            this.moduleRegistrations = moduleRegistrations ?? Enumerable.Empty<IModuleRegistration>();
            this.licenseHelper = licenseHelper;
            this.db = coreDbContext;
            this.configuration = configuration!;
        }

        // ------------------------------------------------------------
        // Header builder
        // ------------------------------------------------------------

        /// <summary>
        /// Builds the complete header for the log file.
        /// Includes environment, version, and host runtime context.
        /// </summary>
        public string GetHeader()
        {
            // The checksum hashes the text from its own call to GetHeaderContents, so the
            // HeaderTime line is not covered by it.
            var lines = new List<string>
            {
                new string('-', 60),
                "  QualaNor Log File",
                new string('-', 60),
                GetHeaderContents(),
                "  HeaderTime:     " + DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture),
                "  HeaderChecksum: " + ComputeSha256(GetHeaderContents()),
                new string('-', 60),
            };

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Builds the string contents of the header without time or header checksum.
        /// </summary>
        public string GetHeaderContents()
        {
            // StartTime is local time and is converted to UTC so that it and the uptime are
            // comparable with the UTC HeaderTime.
            var proc = Process.GetCurrentProcess();
            var startUtc = proc.StartTime.ToUniversalTime();
            var uptime = DateTime.UtcNow - startUtc;

            // The Version line comes from LicenseInfo.None.ApplicationVersion, while the Build
            // line uses the entry assembly's informational version.
            var semver = QualaNor.Core.Authentication.LicenseInfo.None.ApplicationVersion;
            var (infoVersion, semVer, commit) = GetBuildInfo();
            var license = this.licenseHelper.GetLicense();

            // Dashed rows split the output into host/runtime, storage/license, components and
            // configuration blocks.
            var lines = new List<string>
            {
                "  App:            " + Safe(env.ApplicationName),
                "  Version:        " + semver,
                "  Build:          " + BuildLine(infoVersion, semVer, commit),
                "  Environment:    " + Safe(env.EnvironmentName),
                "  Hostname:       " + Safe(Environment.MachineName),
                $"  PID:            {proc.Id}",
                $"  Runtime:        {RuntimeInformation.FrameworkDescription} | GC={(GCSettings.IsServerGC ? "Server" : "Workstation")} | {RuntimeInformation.ProcessArchitecture}",
                $"  OS:             {RuntimeInformation.OSDescription} | {RuntimeInformation.OSArchitecture}",
                $"  Timezone:       {TimeZoneInfo.Local.Id} (UTC offset {TimeZoneInfo.Local.BaseUtcOffset})",
                "  Culture:        " + CultureInfo.CurrentCulture.Name,
                "  UI Culture:     " + CultureInfo.CurrentUICulture.Name,
                "  ProcessStart:   " + startUtc.ToString("O", CultureInfo.InvariantCulture) + " | Uptime: " + Format(uptime),
                "  Hosting:        " + (server?.GetType().Name ?? "Unknown"),
                "  Container:      " + DetectContainer(),
                new string('-', 60),
                "  Root:           " + Safe(env.ContentRootPath),
                "  Listening:      " + string.Join(", ", GetListeningAddresses(server).Select(Safe).OrderBy(a => a)),
                "  TableStorage:   " + tableStorage.GetType().Name,
                "  Database:       " + db.Database.ProviderName,
                "  LicensedTo:     " + (license?.LicensedTo ?? "(unknown)"),
                "  Lic. Signature: " + (license?.Signature ?? "(unknown)"),
                new string('-', 60),
                "  SensorTypes:    " + string.Join(", ",
                    sensorTypes.Select(m => m?.DisplayName).Where(n => !string.IsNullOrWhiteSpace(n)).OrderBy(n => n)),
                "  Providers:      " + string.Join(", ",
                    providers.Select(p => WithOptionalVersion(p?.Name, TryGetVersion(p)))
                               .Where(s => !string.IsNullOrWhiteSpace(s)).OrderBy(s => s)),
                "  Modules:"  +  Environment.NewLine + "    " + string.Join(Environment.NewLine + "    ",
                                moduleRegistrations
                                .Select(m => WithOptionalVersion(m?.ModuleInfo?.Name, TryGetVersion(m?.ModuleInfo)))
                                .Where(s => !string.IsNullOrWhiteSpace(s))
                                .OrderBy(s => s)
                                .Select(s => s + (",")))
            };

            // Logging, feature and external-endpoint lines appear only when configuration was
            // injected, and each only when its summary is not blank; the separator is added
            // whenever configuration exists.
            if (configuration is not null)
            {
                string loggingSummary = GetLoggingSummary(configuration);
                string featureFlagSummary = GetFeatureFlagsSummary(configuration);
                lines.Add(new string('-', 60));
                if (!string.IsNullOrWhiteSpace(loggingSummary))
                    lines.Add("  Logging:        " + loggingSummary);
                if (!string.IsNullOrWhiteSpace(featureFlagSummary))
                    lines.Add("  Features:       " + featureFlagSummary);

                string externals = GetExternalEndpointsSummary(configuration);
                if (!string.IsNullOrWhiteSpace(externals))
                    lines.Add("  External:       " + externals);
            }

            lines.Add("  PII/Secrets:    Redaction enabled (***)");

            return string.Join(Environment.NewLine, lines);
        }

        // ------------------------------------------------------------
        // Helpers
        // ------------------------------------------------------------

        /// <summary>
        /// Formats the build line with available versioning components.
        /// </summary>
        private static string BuildLine(string info, string semver, string commit)
        {
            // Semver and commit take priority; the full informational string is the fallback only
            // when both are blank. For example, ("1.2.3+abc", "1.2.3", "abc") gives "1.2.3 |
            // commit abc", and ("x", "", "") gives "x".
            var parts = new List<string>();

            if (!string.IsNullOrWhiteSpace(semver))
                parts.Add(semver!);

            if (!string.IsNullOrWhiteSpace(commit))
                parts.Add("commit " + commit);

            if (parts.Count == 0 && !string.IsNullOrWhiteSpace(info))
                parts.Add(info!);

            return string.Join(" | ", parts);
        }

        /// <summary>
        /// Returns a non-null string, coercing null to empty.
        /// </summary>
        private static string Safe(string? value) => value ?? string.Empty;

        /// <summary>
        /// Appends a version to the given name when available.
        /// </summary>
        private static string WithOptionalVersion(string? name, string? version)
            => string.IsNullOrWhiteSpace(version) ? Safe(name) : Safe(name) + " (" + version + ")";

        /// <summary>
        /// Formats a TimeSpan into hh:mm:ss format.
        /// </summary>
        private static string Format(TimeSpan ts) =>
            $"{(int)ts.TotalHours:D2}:{ts.Minutes:D2}:{ts.Seconds:D2}";

        /// <summary>
        /// Retrieves listening addresses from the server feature or returns an empty list if unavailable.
        /// </summary>
        private static IEnumerable<string> GetListeningAddresses(Microsoft.AspNetCore.Hosting.Server.IServer server)
        {
            // A null server, feature collection or missing addresses feature all yield an empty
            // sequence, which becomes an empty Listening value.
            var feature = server?.Features?.Get<Microsoft.AspNetCore.Hosting.Server.Features.IServerAddressesFeature>();
            return feature?.Addresses ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Computes a SHA256 hash string.
        /// </summary>
        private static string ComputeSha256(string input)
        {
            // The hash is written as uppercase hex with the dashes removed, giving a 64-character
            // string; null input hashes as an empty string.
            using var sha = SHA256.Create();
            var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        /// <summary>
        /// Reads the assembly informational version from the entry assembly and splits it into version and commit.
        /// </summary>
        private static (string InfoVersion, string? SemVer, string? Commit) GetBuildInfo()
        {
            // Falls back to the executing assembly when there is no entry assembly, for example
            // under some test hosts.
            var asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var infoAttr = asm.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            var info = infoAttr?.InformationalVersion ?? string.Empty;

            string? semver = string.Empty;
            string? commit = string.Empty;

            if (!string.IsNullOrWhiteSpace(info))
            {
                // Splits at the first '+': "1.2.3+abc123" gives semver "1.2.3" and commit
                // "abc123". A trailing '+' leaves commit empty, and a string with no '+' or a
                // leading '+' becomes the semver whole.
                var plus = info.IndexOf('+');
                if (plus > 0)
                {
                    semver = info.Substring(0, plus);
                    if (plus + 1 < info.Length)
                        commit = info.Substring(plus + 1);
                }
                else
                {
                    semver = info;
                }
            }

            return (info, semver, commit);
        }

        /// <summary>
        /// Reads the PE linker timestamp from an executable file.
        /// </summary>
        private static DateTime? ReadLinkerTimestampUtc(string filePath)
        {
            // Offset 60 of a PE file holds the position of the PE signature, and the linker
            // timestamp sits 8 bytes past it, as seconds since the Unix epoch.
            const int peHeaderOffset = 60;
            const int linkerOffset = 8;

            // Only the first 2048 bytes are read, so the PE header must begin inside that range
            // for both reads to succeed.
            var buffer = new byte[2048];
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                fs.Read(buffer, 0, buffer.Length);
                int headerPos = BitConverter.ToInt32(buffer, peHeaderOffset);
                int secondsSince1970 = BitConverter.ToInt32(buffer, headerPos + linkerOffset);
                var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return epoch.AddSeconds(secondsSince1970);
            }
        }
        /// <summary>
        /// Attempts to detect container execution (Docker/Kubernetes).
        /// </summary>
        private static string DetectContainer()
        {
            try
            {
                // Container detection depends on DOTNET_RUNNING_IN_CONTAINER being "true" in any
                // casing.
                var inDocker = (Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER") ?? "false")
                    .Equals("true", StringComparison.OrdinalIgnoreCase);

                var inK8s = !string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("KUBERNETES_SERVICE_HOST"));
                var pod = Environment.GetEnvironmentVariable("HOSTNAME");

                // Kubernetes is reported only when the container variable is also set;
                // KUBERNETES_SERVICE_HOST alone still returns "false". HOSTNAME is used as the pod
                // name.
                if (inDocker && inK8s)
                    return "true (Kubernetes; pod=" + (pod ?? "unknown") + ")";

                if (inDocker)
                    return "true";
            }
            catch
            {
            }

            return "false";
        }

        /// <summary>
        /// Attempts to read a version from a provider or module info object by reflection.
        /// </summary>
        private static string? TryGetVersion(object? obj)
        {
            // Property names are tried in this order, ignoring case, and the first whose value has
            // non-blank text wins; a type with none of them yields null and WithOptionalVersion
            // prints the bare name.
            if (obj is null) return null;
            var t = obj.GetType();

            foreach (var name in new[] { "Version", "AssemblyVersion", "SemVer" })
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p is not null)
                {
                    var val = p.GetValue(obj)?.ToString();
                    if (!string.IsNullOrWhiteSpace(val)) return val;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads Logging:LogLevel section to include a short, readable summary.
        /// </summary>
        private static string GetLoggingSummary(Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            // Summarize Logging:LogLevel section, if present.
            try
            {
                // GetSection never returns null, so Exists is needed to tell an absent section
                // from an empty one.
                var section = configuration.GetSection("Logging:LogLevel");
                if (!section.Exists()) return string.Empty;

                var pairs = section.GetChildren()
                    .Select(c => $"{c.Key}={c.Value}")
                    .ToList();

                if (pairs.Count == 0) return string.Empty;

                // Group: Default first, then overrides
                var def = section["Default"];
                var overrides = pairs.Where(x => !x.StartsWith("Default=", StringComparison.OrdinalIgnoreCase));

                // For Default=Information and Microsoft=Warning the result is
                // "Default=Information; Overrides=[Microsoft=Warning]"; if only overrides exist,
                // the Default part is left out.
                var summary = new List<string>();
                if (!string.IsNullOrWhiteSpace(def))
                    summary.Add("Default=" + def);
                if (overrides.Any())
                    summary.Add("Overrides=[" + string.Join(", ", overrides) + "]");

                return string.Join("; ", summary);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads FeatureFlags section to include current posture.
        /// </summary>
        private static string GetFeatureFlagsSummary(Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            // Summarize FeatureFlags:* section as Key=Value (no defaults), if present.
            try
            {
                var section = configuration.GetSection("FeatureFlags");
                if (!section.Exists()) return string.Empty;

                // Each value is forced to "true" or "false", so a flag set to "1" or "yes" is
                // shown as false. Entries are sorted so the output is stable across configuration
                // providers.
                var flags = section.GetChildren()
                    .Select(c => $"{c.Key}={NormalizeBool(c.Value)}")
                    .OrderBy(s => s);

                return string.Join("; ", flags);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Normalizes boolean-like strings for consistent display as true/false.
        /// </summary>
        private static string NormalizeBool(string? value)
        {
            // Blank or missing values count as false; only "true", ignoring case and surrounding
            // whitespace, counts as true.
            if (string.IsNullOrWhiteSpace(value)) return "false";
            return value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
        }

        /// <summary>
        /// Summarize common external endpoint settings (URLs, hosts) with secrets redacted.
        /// Looks in a few well-known configuration sections and uses the first one that has entries.
        /// </summary>
        private static string GetExternalEndpointsSummary(Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            try
            {
                // Probe a limited set of well-known sections first
                var candidateSections = new[] { "External", "Endpoints", "Services", "QualaNor:External" };
                // Sections are probed in this order and the first one with at least one child is
                // used; later sections are not read even if they also have entries.
                foreach (var section in candidateSections)
                {
                    var s = configuration.GetSection(section);
                    if (s.Exists())
                    {
                        // A key matched by IsSecretKey with a non-empty value is masked
                        // completely; every other value goes through Redact, which masks only
                        // embedded key=value secrets and URL credentials. For example,
                        // ApiToken=abc becomes "ApiToken=***".
                        var entries = s.GetChildren()
                            .Select(c => $"{c.Key}={(IsSecretKey(c.Key) && !string.IsNullOrEmpty(c.Value) ? "***" : Redact(c.Value))}")
                            .OrderBy(x => x)
                            .ToList();

                        if (entries.Any())
                            return string.Join("; ", entries);
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true when a configuration key name indicates that its value is a secret.
        /// </summary>
        private static bool IsSecretKey(string? key)
            => !string.IsNullOrEmpty(key)
               && new[] { "password", "pwd", "token", "key", "secret" }
                   .Any(k => key.Contains(k, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Redacts sensitive values in a string by masking obvious secrets, while preserving non-sensitive context.
        /// </summary>
        private static string Redact(string? value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            // The lowercase copy is used only to find positions; the edits are applied to the
            // original so unmatched text keeps its casing.
            var lower = value.ToLowerInvariant();

            var patterns = new[]
            {
                ("password=", "password=***"),
                ("pwd=", "pwd=***"),
                ("token=", "token=***"),
                ("key=", "key=***"),
                ("secret=", "secret=***"),
                ("access_key=", "access_key=***"),
                ("client_secret=", "client_secret=***"),
            };

            // Redact classic key=value pairs
            var redacted = value;
            // Each pattern masks only its first occurrence. The replacement keeps the key as
            // written, so "Server=x;Password=abc;Db=y" becomes "Server=x;Password=***;Db=y".
            foreach (var (needle, replacement) in patterns)
            {
                var idx = lower.IndexOf(needle, StringComparison.Ordinal);
                if (idx >= 0)
                {
                    var after = idx + needle.Length;
                    // The secret ends at the next ';', or at the end of the string when there is
                    // none.
                    var end = lower.IndexOf(';', after);
                    if (end < 0) end = redacted.Length;
                    var original = redacted.Substring(idx, end - idx);
                    var replacementToken = (original.Split('=').FirstOrDefault() ?? needle.TrimEnd('=')) + "=" + "***";
                    redacted = redacted.Remove(idx, end - idx).Insert(idx, replacementToken);
                    // The lowercase copy is rebuilt after each edit so later patterns search
                    // positions that match the shortened string.
                    lower = redacted.ToLowerInvariant();
                }
            }

            // Redact user:pass@ in URls
            try
            {
                // Only absolute URIs parse here; other strings throw, and the catch returns the
                // key=value result unchanged.
                var uri = new Uri(redacted);
                if (!string.IsNullOrWhiteSpace(uri.UserInfo))
                {
                    // When credentials are present, the URL is rebuilt from scheme, host, path and
                    // query only, with the user info replaced by ***.
                    var redactedUrl = uri.Scheme + "://***@" + uri.Host + uri.PathAndQuery;
                    return redactedUrl;
                }
            }
            catch
            {
                // ignore
            }
            return redacted;
        }
    }
}
