/*
 * Holds a list of domain strings, empty by default, plus a section-name constant.
 */
namespace QualaNor.Core.Options
{
    using System.Collections.Generic;


    public class SafeDomainOptions
    {
        public const string OPTIONS_NAME = "SafeDomains";
        public List<string> Domains { get; set; } = [];
    }
}
