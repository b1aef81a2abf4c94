// Stand-in for the maker's signed-licence validation (Sylenix licensing): its public key is not in the tree, so every licence is refused.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Sylenix.Licensing.Portable;
using Sylenix.Licensing.Portable.Validation;

namespace Sylenix.CS.Universal.Licensing
{
    public static class LicenseManager
    {
        /// <summary>
        /// Reads the licence XML (malformed XML throws XmlException) and refuses it: no signature can be checked here.
        /// </summary>
        public static LicenseValidationResult Validate(string licenseXml, string product, Version version)
        {
            XDocument.Parse(licenseXml ?? string.Empty);
            return new LicenseValidationResult
            {
                IsValid = false,
                License = new License(),
                ValidationFailures = [new ValidationFailure($"The {product} licence cannot be validated: no licence validation key is available, so no licence is accepted.")]
            };
        }
    }

    public class LicenseValidationResult
    {
        public bool IsValid { get; init; }
        public License License { get; init; }
        public IEnumerable<IValidationFailure> ValidationFailures { get; init; } = [];
    }
}

namespace Sylenix.Licensing.Portable
{
    public class License
    {
        public Customer Customer { get; } = new();
        public DateTime Expiration { get; init; }
        public LicenseAttributes ProductFeatures { get; } = new();
        public string Signature { get; init; }
    }

    public class Customer
    {
        public string Name { get; init; }
    }

    public class LicenseAttributes
    {
        private readonly Dictionary<string, string> values = new();

        public string Get(string key) => values.TryGetValue(key, out var value) ? value : null;
    }
}

namespace Sylenix.Licensing.Portable.Validation
{
    public interface IValidationFailure
    {
        string Message { get; }
    }

    public class ValidationFailure(string message) : IValidationFailure
    {
        public string Message { get; } = message;
    }
}
