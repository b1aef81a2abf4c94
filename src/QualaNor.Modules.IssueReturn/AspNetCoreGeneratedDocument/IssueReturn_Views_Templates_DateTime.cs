/*
 * Renders a script element of type text/html with id date-time. Its body holds two spans bound
 * through data-bind to the current item's date and time, so client-side code can reuse it as a
 * template. ExecuteAsync opens a tag helper scope, attaches a ScriptTagHelper carrying the type
 * attribute, runs it, and fills the body only if the helper left it untouched. It then writes the
 * element and closes the scope. Warning 1591, about missing XML documentation, is switched off for
 * the whole file.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line hidden
    /// <summary>
    /// Each attribute pairs a source path with its SHA-256 hash, one for the template and one for
    /// the view imports it depends on.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ce01fd6421c4f329c9fe1a8eee3937ca4a61febb7732c2da8d6576416dab8b55", @"/IssueReturn/Views/Templates/DateTime.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"60d5213c6d15c3f16d80cc02deb99598ef239dca2429851493fedbd743f96cf7", @"/IssueReturn/Views/_ViewImports.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/IssueReturn/Views/Templates/DateTime.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class IssueReturn_Views_Templates_DateTime : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        /// <summary>
        /// Holds the state of the element currently being processed; it is replaced on Begin and
        /// restored on End.
        /// </summary>
        global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        string __tagHelperStringValueBuffer;
        /// <summary>
        /// One runner serves every element on the page; it calls the process methods of each helper
        /// added to a context.
        /// </summary>
        global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();

        /// <summary>
        /// Backing field for the lazily created scope manager below; it stays null until the first
        /// element opens a scope.
        /// </summary>
        global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        
        /// <summary>
        /// The manager is built on first access with the page's writing-scope callbacks, so child
        /// content is captured to a buffer instead of the response.
        /// </summary>
        global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager => __backed__tagHelperScopeManager ?? (__backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope));

        /// <summary>
        /// Holds the helper instance for the script element, created fresh inside ExecuteAsync.
        /// </summary>
        global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper;

        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Begin pushes a new context for a script element written with both start and end
            // tags. The lambda is not run here; it supplies the two spans only when the body is
            // requested.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "ce01fd6421c4f329c9fe1a8eee3937ca4a61febb7732c2da8d6576416dab8b553889", async() => {
                WriteLiteral("\r\n    <span data-bind=\"date: $data\"></span>\r\n    <span data-bind=\"time: $data\"></span>\r\n");
            }
            );
            // CreateTagHelper activates the helper through the page's activator so its injected
            // dependencies are set.
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper);
            // The type attribute is both assigned to the helper's Type property and recorded on
            // the context, so it is written out with the element.
            global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "text/html", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.Type = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // The id is added only as a plain HTML attribute; no helper property receives it.
            global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new global::Microsoft.AspNetCore.Html.HtmlString("date-time"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            // No src or fallback attributes are set here, so the helper has little to change
            // beyond the recorded attributes.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // If no helper replaced the body, this runs the child lambda to fill it with the
            // spans.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End pops this element's context and restores the enclosing one, which is null at the
            // top level of the page.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
        }
        #pragma warning restore 1998
        /// <summary>
        /// These properties are filled from dependency injection before ExecuteAsync runs; their
        /// private setters stop the page from replacing them itself.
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
    }
}
#pragma warning restore 1591
