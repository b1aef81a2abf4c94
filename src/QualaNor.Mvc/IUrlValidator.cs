namespace QualaNor.Mvc;

public interface IUrlValidator
{
    /// <summary>
    /// True when "controller/action" names an action of this application.
    /// </summary>
    bool IsValidUrl(string relativeUrl);
}
