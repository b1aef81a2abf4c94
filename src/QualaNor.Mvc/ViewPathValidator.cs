using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using QualaNor.Core.Database.Validation.EntityValidators;

namespace QualaNor.Mvc;

/// <summary>
/// Reduces the ways a view is named to the same parts, so they can be compared: the view file
/// ("~/Area/Views/Controller/View.cshtml", "/Views/Controller/View.cshtml") and the page route
/// ("#/Area/Controller/View", "/#//Controller/View/"). The first part is the area, empty for the
/// core views; the parts are lower case. A path is known when a compiled view has the same parts.
/// </summary>
public class ViewPathValidator(ApplicationPartManager partManager) : IViewPathValidator
{
    private readonly Lazy<string[][]> knownViews = new(() =>
    {
        var feature = new ViewsFeature();
        partManager.PopulateFeature(feature);
        return feature.ViewDescriptors.Select(m => GetViewParts(m.RelativePath)).ToArray();
    });

    public bool IsKnownPath(string path) => knownViews.Value.Any(m => m.SequenceEqual(GetViewParts(path)));

    public static string[] GetViewParts(string path)
    {
        path = (path ?? string.Empty).Split('?')[0];

        string area;
        IEnumerable<string> rest;

        var hashIndex = path.IndexOf('#');
        if (hashIndex >= 0)
        {
            var route = path.Substring(hashIndex + 1);
            route = route.StartsWith('/') ? route.Substring(1) : route;
            var segments = route.Split('/');
            area = segments[0];
            rest = segments.Skip(1);
        }
        else
        {
            var file = path.TrimStart('~');
            file = file.EndsWith(".cshtml", StringComparison.OrdinalIgnoreCase) ? file.Substring(0, file.Length - ".cshtml".Length) : file;
            var segments = file.Split('/', StringSplitOptions.RemoveEmptyEntries);
            var viewsIndex = Array.FindIndex(segments, m => m.Equals("Views", StringComparison.OrdinalIgnoreCase));
            area = viewsIndex > 0 ? string.Join("/", segments.Take(viewsIndex)) : string.Empty;
            rest = segments.Skip(viewsIndex + 1);
        }

        return new[] { area }
            .Concat(rest.Where(m => m.Length > 0))
            .Select(m => m.ToLowerInvariant())
            .ToArray();
    }
}
