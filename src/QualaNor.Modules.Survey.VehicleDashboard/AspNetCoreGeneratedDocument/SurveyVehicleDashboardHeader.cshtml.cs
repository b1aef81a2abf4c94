/*
 * Renders the vehicle dashboard header by emitting two self-closing `bundle` tag helper elements,
 * one named for the dashboard's minified view-model script and one for its stylesheet, both
 * requesting the Release resource type. Each element follows the same sequence: open a tag helper
 * scope, create a fresh `BundleTagHelper`, copy attribute values into its properties, run it,
 * write its output, then close the scope. The scope manager, runner and helper field are
 * page-instance state shared by both sequences, so each sequence must finish before the next
 * begins.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
#nullable restore
#line (2,2)-(2,4) "Views/SurveyVehicleDashboardHeader.cshtml"
using Sylenix.Mvc.Bundles;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Marks the view path this page class is registered under; the class renders with a dynamic
    /// model and uses none of it.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"8c8b4d52d2f5573c96c4a6efdc2a4fe23dd34967329cbeab1dd4e1d4ea616fc3", @"/Survey.VehicleDashboard/Views/Shared/SurveyVehicleDashboardHeader.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Survey.VehicleDashboard/Views/Shared/SurveyVehicleDashboardHeader.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Survey_VehicleDashboard_Views_Shared_SurveyVehicleDashboardHeader : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    #line hidden
    {
        #pragma warning disable 1998
        /// <summary>
        /// Uses `await` directly, but the empty async body lambdas passed to `Begin` contain none,
        /// which is why warning 1998 is switched off around this method.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
            // Opens a scope for a self-closing `bundle` element; the id string only has to differ
            // from the other `Begin` call on this page, and the empty body lambda leaves the
            // element without child content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("bundle", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "8c8b4d52d2f5573c96c4a6efdc2a4fe23dd34967329cbeab1dd4e1d4ea616fc34356", async() => {
            }
            );
            // A new helper instance is created per element because the field is reused for the
            // second element below.
            __Sylenix_Mvc_Bundles_BundleTagHelper = CreateTagHelper<global::Sylenix.Mvc.Bundles.BundleTagHelper>();
            __tagHelperExecutionContext.Add(__Sylenix_Mvc_Bundles_BundleTagHelper);
#nullable restore
#line (21,7)-(21,66) "Views/SurveyVehicleDashboardHeader.cshtml"
// The `name` value comes from the static attribute object, so the helper property and the
// attribute recorded on the context on the next line hold the same path.
__Sylenix_Mvc_Bundles_BundleTagHelper.Name = (string)__tagHelperAttribute_0.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
#nullable restore
#line (22,7)-(22,34) "Views/SurveyVehicleDashboardHeader.cshtml"
// Release is assigned as a typed enum value and then recorded as a `resource-type` attribute so
// the context's attribute list matches what the helper received.
__Sylenix_Mvc_Bundles_BundleTagHelper.ResourceType = global::Sylenix.Mvc.Bundles.BundleResourceType.Release;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("resource-type", __Sylenix_Mvc_Bundles_BundleTagHelper.ResourceType, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // All `Name` and `ResourceType` assignments must come before this call, since the
            // runner processes the helpers using their current property values.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // If the helper left the content untouched, the runtime renders the element's own
            // child content, which here is empty because the element is self-closing.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // `End` pops the scope opened by `Begin` and returns the enclosing context, null at
            // top level; each `Begin` must be paired with an `End` before the next `Begin`.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
            // Second bundle element, the stylesheet, processed in the same sequence as the script
            // above.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("bundle", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "8c8b4d52d2f5573c96c4a6efdc2a4fe23dd34967329cbeab1dd4e1d4ea616fc36003", async() => {
            }
            );
            __Sylenix_Mvc_Bundles_BundleTagHelper = CreateTagHelper<global::Sylenix.Mvc.Bundles.BundleTagHelper>();
            __tagHelperExecutionContext.Add(__Sylenix_Mvc_Bundles_BundleTagHelper);
#nullable restore
#line (28,7)-(28,66) "Views/SurveyVehicleDashboardHeader.cshtml"
__Sylenix_Mvc_Bundles_BundleTagHelper.Name = (string)__tagHelperAttribute_1.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
#nullable restore
#line (29,7)-(29,34) "Views/SurveyVehicleDashboardHeader.cshtml"
__Sylenix_Mvc_Bundles_BundleTagHelper.ResourceType = global::Sylenix.Mvc.Bundles.BundleResourceType.Release;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("resource-type", __Sylenix_Mvc_Bundles_BundleTagHelper.ResourceType, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
        }
        #pragma warning restore 1998
        /// <summary>
        /// The `RazorInject` properties are filled in by the view activator before `ExecuteAsync`
        /// runs; their setters are private, so page code only reads them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner per page instance is enough, since it keeps no per-element state between
        /// calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // The scope manager is created lazily on first access and bound to the page's
                // `StartTagHelperWritingScope`/`EndTagHelperWritingScope`, so helper output is
                // buffered in its own writing scope rather than written straight to the response.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Sylenix.Mvc.Bundles.BundleTagHelper __Sylenix_Mvc_Bundles_BundleTagHelper;
        /// <summary>
        /// Static and readonly, so every page instance shares one immutable attribute object for
        /// the script bundle's `name`.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Survey.VehicleDashboard/Views/survey.vehicledashboard.viewmodels.min.js", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Stylesheet counterpart of `__tagHelperAttribute_0`; the two paths differ only in
        /// extension.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Survey.VehicleDashboard/Views/survey.vehicledashboard.viewmodels.min.css", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
    }
}
#pragma warning restore 1591
