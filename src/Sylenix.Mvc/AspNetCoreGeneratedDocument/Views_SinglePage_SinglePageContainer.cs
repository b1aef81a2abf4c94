/*
 * Renders a fixed, empty html element pair after a leading line break and nothing else. It reads
 * no view data or model, so the output is the same for every request.
 */
namespace AspNetCoreGeneratedDocument
{
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Html;
    using System.Threading.Tasks;
    using System.Runtime.CompilerServices;
    using Microsoft.AspNetCore.Mvc.Razor;
    
    #line default
    #line hidden
    #nullable restore
    /// <summary>
    /// The identifier maps this class to /Views/SinglePage/SinglePageContainer.cshtml, the path
    /// view lookup finds it under, and the checksum records that file's SHA-256 hash.
    /// </summary>
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"95844b115b9117531eba3c14b35fca3e9e9216f3f7c63344e3e1a441efcc1255", @"/Views/SinglePage/SinglePageContainer.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/SinglePage/SinglePageContainer.cshtml")]
    internal sealed class Views_SinglePage_SinglePageContainer : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Completes synchronously because the one literal write is the whole output; this method
        /// sets no layout.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n<html>\r\n\r\n</html>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Injected helpers that ExecuteAsync never uses; default! only fills them until activation
        /// sets them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
