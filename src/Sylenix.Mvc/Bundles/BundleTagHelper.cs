/*
 * Replaces a <bundle> element in a Razor view with the HTML that the injected BundleHtmlHelper
 * renders for its Name and ResourceType attributes. ASP.NET Core resolves the helper from
 * dependency injection when it creates the tag helper.
 */
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace Sylenix.Mvc.Bundles
{
    /// <summary>
    /// &lt;bundle name="…" resource-type="…" /&gt;: replaced by the bundle's script or link tags.
    /// </summary>
    [HtmlTargetElement("bundle", TagStructure = TagStructure.WithoutEndTag)]
    public class BundleTagHelper : TagHelper
    {
        private readonly BundleHtmlHelper bundleHtmlHelper;

        public BundleTagHelper(BundleHtmlHelper bundleHtmlHelper)
        {
            this.bundleHtmlHelper = bundleHtmlHelper;
        }

        public string Name { get; set; }

        public BundleResourceType ResourceType { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            // A null tag name drops the <bundle> element itself, so only the rendered script or
            // link tags stay in the page.
            output.TagName = null;
            output.Content.SetHtmlContent(bundleHtmlHelper.Render(Name, ResourceType));
        }
    }
}
