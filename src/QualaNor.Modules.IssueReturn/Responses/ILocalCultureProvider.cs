using System.Globalization;

namespace QualaNor.Modules.IssueReturn.Responses
{
    /// <summary>
    /// Supplies the culture that values exported for the caller are formatted in.
    /// </summary>
    public interface ILocalCultureProvider
    {
        CultureInfo GetLocalCulture();
    }
}
