/*
 * Checks whether a relative URL names an existing controller action, matching its first two path
 * segments case-insensitively against MVC's registered action descriptors.
 */
using Microsoft.AspNetCore.Mvc.Infrastructure;
using System.Linq;

namespace QualaNor.Mvc;

public class UrlValidator : IUrlValidator
{
    private readonly IActionDescriptorCollectionProvider actionDescriptorCollectionProvider;

    public UrlValidator(IActionDescriptorCollectionProvider actionDescriptorCollectionProvider)
    {
        this.actionDescriptorCollectionProvider = actionDescriptorCollectionProvider;
    }

    public bool IsValidUrl(string relativeUrl)
    {
        // Trim throws on a null URL; for example, "/Orders/Edit/5/" becomes ["Orders","Edit","5"],
        // and segments after the second are ignored.
        var urlParts = relativeUrl.Trim('/').Split('/');
        if (urlParts.Length == 0)
            return false;

        var controller = urlParts[0];
        // A single segment such as "Home" is checked as Home/Index.
        var action = urlParts.Length > 1 ? urlParts[1] : "Index";

        var matchedControllerActions = actionDescriptorCollectionProvider.ActionDescriptors.Items.Where(ad => ad.RouteValues["controller"]?.Equals(controller, System.StringComparison.OrdinalIgnoreCase) == true).ToList();
        // Only the existence of a controller/action pair is checked; route templates, HTTP verbs
        // and parameters play no part.
        var validActionExists = matchedControllerActions.Any(ad => ad.RouteValues["action"]?.Equals(action, System.StringComparison.OrdinalIgnoreCase) == true);

        return validActionExists;
    }
}
