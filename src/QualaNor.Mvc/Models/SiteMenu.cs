using QualaNor.Modules;

namespace QualaNor.Mvc.Models;

/// <summary>
/// The menus of the site for the current user, sent to the browser as one object.
/// </summary>
public class SiteMenu
{
    public IReadOnlyCollection<MenuItem> MainMenu { get; set; }

    public IReadOnlyCollection<GroupMenuItem> SystemMenu { get; set; }

    public IReadOnlyCollection<GroupMenuItem> UserMenu { get; set; }

    /// <summary>
    /// True when the main menu comes from a layout saved for the user rather than the default.
    /// </summary>
    public bool IsCustomised { get; set; }

    public bool CanAddSystemAlerts { get; set; }

    public bool CanGenerateAccessTokens { get; set; }
}
