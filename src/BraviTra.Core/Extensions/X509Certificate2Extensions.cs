/*
 * Checks that a certificate carries the expected name and chains to a trusted root. The name check
 * runs first on the subject string, then on the parsed subject name. Only if it passes is a chain
 * built, with revocation and time validity ignored. A chain failure whose statuses hold only
 * ignorable flags still counts as valid, and its status text is still returned.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace BraviTra.Core.Extensions
{
    public static class X509Certificate2Extensions
    {
        /// <summary>
        /// The prefix that the CN or O value must start with, compared without regard to case.
        /// </summary>
        private const string SYLENIX_DATA_MANAGEMENT = "Sylenix Data Management";

        /// <summary>
        /// Statuses made up only of these flags do not fail validation; they cover time validity
        /// and unknown or offline revocation.
        /// </summary>
        private static readonly X509ChainStatusFlags[] IgnoredChainStatusFlags =
        [
            X509ChainStatusFlags.NotTimeValid,
            X509ChainStatusFlags.NotTimeNested,
            X509ChainStatusFlags.CtlNotTimeValid,
            X509ChainStatusFlags.RevocationStatusUnknown,
            X509ChainStatusFlags.OfflineRevocation
        ];

        public static bool ValidateCertificate(this X509Certificate2 cert, out string errorsAndWarnings)
        {
            errorsAndWarnings = string.Empty;

            // validate that the certificate has the correct subject
            if (!IsValidName(cert.Subject))
            {
                // Falls back to the parsed subject name when the subject string does not pass.
                if (!IsValidName(cert.SubjectName?.Name))
                {
                    errorsAndWarnings = "Certificate subject CN or O does not start with 'Sylenix Data Management'.";
                    return false;
                }
            }


            // now check if the certificate is valid using the system's root certificates
            var chain = new X509Chain
            {
                ChainPolicy =
                {
                    RevocationMode = X509RevocationMode.NoCheck,
                    VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid
                                        | X509VerificationFlags.IgnoreCtlNotTimeValid
                                        | X509VerificationFlags.IgnoreNotTimeNested
                }
            };

            var result = chain.Build(cert);

            if (!result)
            {
                var chainStatuses = chain.ChainElements
                    .SelectMany(element => element.ChainElementStatus)
                    .ToArray();

                // Succeeds when every status is ignorable, which includes the case where no
                // element reports any status.
                if (!chainStatuses.Where((m) => !IsIgnorableStatus(m)).Any())
                {
                    result = true;
                }

                if (chainStatuses.Any())
                {
                    // Joins all status texts, ignorable ones included, with ", ", so a certificate
                    // that passes can still return warnings.
                    errorsAndWarnings = chainStatuses.Select((m) => m.StatusInformation).Aggregate((current, next) => current + ", " + next);
                }
            }

            return result;
        }

        /// <summary>
        /// Splits the name on commas and '=', keeping the first value for each key regardless of
        /// case. For example, "CN=Foo, O=Bar" gives CN→Foo and O→Bar. The check passes when CN or O
        /// starts with the prefix.
        /// </summary>
        private static bool IsValidName(string distinguishedName)
        {
            var values = (distinguishedName ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select((part) => part.Trim())
                .GroupBy((part) => part.Split('=').ElementAtOrDefault(0), StringComparer.OrdinalIgnoreCase)
                .ToDictionary((group) => group.Key,
                              (group) => group.First().Split('=').ElementAtOrDefault(1),
                              StringComparer.OrdinalIgnoreCase);

            
            return 
                values.TryGetValue("CN", out var value) && value.StartsWith(SYLENIX_DATA_MANAGEMENT, StringComparison.OrdinalIgnoreCase) ||
                values.TryGetValue("O", out var organisation) && organisation.StartsWith(SYLENIX_DATA_MANAGEMENT, StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsIgnorableStatus(X509ChainStatus status)
        {
            if (status.Status == X509ChainStatusFlags.NoError)
            {
                return true;
            }

            // ORs the ignored flags into one mask. A status passes when it sets no bit outside the
            // mask, so NotTimeValid|OfflineRevocation passes but NotTimeValid|UntrustedRoot fails.
            var allowedFlags = IgnoredChainStatusFlags.Aggregate(X509ChainStatusFlags.NoError,
                (current, flag) => current | flag);

            return (status.Status & ~allowedFlags) == X509ChainStatusFlags.NoError;
        }
    }
}
