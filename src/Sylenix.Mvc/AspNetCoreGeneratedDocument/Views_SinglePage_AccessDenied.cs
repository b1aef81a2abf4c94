/*
 * Renders the single-page site's access-denied page as HTML, writing fixed markup in order with
 * localized texts and a denied target taken from view data. ExecuteAsync reads ViewData["Layout"]
 * and ViewData["DeniedTarget"] first, so both must be set before rendering if a layout or target
 * is wanted. The details block starts hidden when no target is given; an inline script can later
 * fill and reveal it from a client-side value. A logout button is wired to a handler that prefers
 * a site view model and otherwise posts directly.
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
    /// The checksum and identifier tie this class to /Views/SinglePage/AccessDenied.cshtml, the
    /// path view lookup finds it under; a metadata update creates a new type instead of editing
    /// this one.
    /// </summary>
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"e457092abffc798907412b0be6e4c5243d02885ac214412c6191760f361948e7", @"/Views/SinglePage/AccessDenied.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/SinglePage/AccessDenied.cshtml")]
    internal sealed class Views_SinglePage_AccessDenied : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 1 "/Views/SinglePage/AccessDenied.cshtml"
  
    // A missing Layout entry gives null, so the page renders without a layout; a non-string value
    // makes the cast throw.
    this.Layout = (string)ViewData["Layout"];

    // The as-cast yields null for a missing or non-string entry, which later hides the details
    // block.
    var deniedTarget = ViewData["DeniedTarget"] as string;

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n");
            // The checks rely on var hoisting, so testing QualaNor does not throw when it is
            // undefined. Existing namespace objects are kept rather than replaced each time the
            // page loads.
            WriteLiteral(@"
<script>
    if (!QualaNor) var QualaNor = {};
    if (!QualaNor.ViewModels) QualaNor.ViewModels = {};
    if (!QualaNor.ViewModels.SinglePage) QualaNor.ViewModels.SinglePage = {};

    QualaNor.ViewModels.SinglePage.AccessDenied = function () { }
</script>
");
            // The closing script looks up accessDeniedDetails, accessDeniedTarget and logoutButton
            // by id, so renaming any of them breaks it.
            WriteLiteral(@"
<div class=""container"" id=""singlepageaccessdenied"">
    <div id=""content"">
        <div class=""row"">
            <div class=""col-sm-12"">
                <div class=""jumbotron"">
                    <h1>");
#nullable restore
#line 22 "/Views/SinglePage/AccessDenied.cshtml"
                   Write(Sylenix.Mvc.Resources.LocalizedText.SinglePage_AccessDenied);

#line default
#line hidden
#nullable disable
            WriteLiteral("</h1>\r\n                    <p>");
#nullable restore
#line 23 "/Views/SinglePage/AccessDenied.cshtml"
                  Write(Sylenix.Mvc.Resources.LocalizedText.SinglePage_AccessDenied_Description);

#line default
#line hidden
#nullable disable
            WriteLiteral("</p>\r\n                    <details id=\"accessDeniedDetails\" ");
#nullable restore
#line 24 "/Views/SinglePage/AccessDenied.cshtml"
                                                 // A null or empty target writes the bare hidden
                                                 // attribute, giving <details
                                                 // id="accessDeniedDetails" hidden style=...>;
                                                 // otherwise Write(null) adds nothing and the block
                                                 // shows.
                                                 Write(string.IsNullOrEmpty(deniedTarget) ? "hidden" : null);

#line default
#line hidden
#nullable disable
            WriteLiteral(" style=\"margin-bottom: 15px;\">\r\n                        <summary>");
#nullable restore
#line 25 "/Views/SinglePage/AccessDenied.cshtml"
                            Write(Sylenix.Mvc.Resources.LocalizedText.SinglePage_AccessDenied_MoreDetails);

#line default
#line hidden
#nullable disable
            WriteLiteral("</summary>\r\n                        <p>");
#nullable restore
#line 26 "/Views/SinglePage/AccessDenied.cshtml"
                      Write(Sylenix.Mvc.Resources.LocalizedText.SinglePage_AccessDenied_RequestedResource);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</p>
                        <code id=""accessDeniedTarget"">");
#nullable restore
#line 27 "/Views/SinglePage/AccessDenied.cshtml"
                                                 // Write HTML-encodes the string, so a target such as
                                                 // a<b> appears as text, not markup.
                                                 Write(deniedTarget);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</code>
                    </details>

                    <button class=""btn btn-primary btn-lg"" type=""submit"" id=""logoutButton""> ");
#nullable restore
#line 30 "/Views/SinglePage/AccessDenied.cshtml"
                                                                                   // Clicking the button calls logoutAction, which uses
                                                                                   // QualaNor.ViewModels.SiteViewModel.Logout when it
                                                                                   // exists. Otherwise it POSTs to rootUrl +
                                                                                   // 'Account/Logout' and navigates to response.Data
                                                                                   // when the reply is successful and carries data, or
                                                                                   // reloads the page in any other case, including
                                                                                   // failure.
                                                                                   Write(Sylenix.Mvc.Resources.LocalizedText.SinglePage_Logout);

#line default
#line hidden
#nullable disable
            WriteLiteral("</button>\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n\r\n");
            WriteLiteral(@"<script type=""text/javascript"">

    var bttn = document.getElementById(""logoutButton"");
    var accessDeniedDetails = document.getElementById(""accessDeniedDetails"");
    var accessDeniedTarget = document.getElementById(""accessDeniedTarget"");
    if (typeof sylenix !== ""undefined"" && sylenix.spa && sylenix.spa.pagecontroller && sylenix.spa.pagecontroller.accessDeniedTarget) {
        const url = new URL(sylenix.spa.pagecontroller.accessDeniedTarget);
        accessDeniedTarget.textContent = (url.pathname + url.search + url.hash).replace(/^\/+/, '');
        accessDeniedDetails.hidden = false;
        sylenix.spa.pagecontroller.accessDeniedTarget = null;
    }

    function logoutAction() {
        if (QualaNor.ViewModels.SiteViewModel && typeof(QualaNor.ViewModels.SiteViewModel.Logout) === 'function') {
            QualaNor.ViewModels.SiteViewModel.Logout();
        } else {
            $.post(window.rootUrl + 'Account/Logout')
                .done(function (response) {
                    if (response.Data && response.Successful) {
                        window.location.href = response.Data;
                    } else {
                        // show login page
                        window.location.reload();
                    }
                })
                .fail(function () {
                    // show login page
                    window.location.reload();
                });
        }
    }

    //Event listener method
    bttn.addEventListener(""click"", logoutAction);

</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Page activation sets these helpers by property injection, and default! only fills them
        /// until then; this page's body uses none of them.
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
