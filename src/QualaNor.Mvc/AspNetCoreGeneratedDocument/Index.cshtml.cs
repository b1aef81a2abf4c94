/*
 * Renders the customer list page as a single container whose data-bind hands an index-template a
 * configuration object. Before that it writes the filter and paginator partials and the
 * MiscTemplates display template, in that order. The configuration includes an add URL only when
 * viewAuthorizationHandler reports access to the customer edit route. Localized texts pass through
 * Html.ForJs before they are placed in single-quoted script strings.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System.Threading.Tasks;
    using Sylenix.Mvc.Authorization;
    using Sylenix.Mvc.Extensions;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Razor.Internal;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Hosting;

    [RazorCompiledItemMetadata("Identifier", "/Views/Customer/Index.cshtml")]
    internal sealed class Views_Customer_Index : RazorPage<object>
    {
        [RazorInject]
        public IViewAuthorizationHandler viewAuthorizationHandler { get; private set; }

        [RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [RazorInject]
        public IUrlHelper Url { get; private set; }

        [RazorInject]
        public IViewComponentHelper Component { get; private set; }

        [RazorInject]
        public IJsonHelper Json { get; private set; }

        [RazorInject]
        public IHtmlHelper<object> Html { get; private set; }

        public override async Task ExecuteAsync()
        {
            // The title uses the same Customers text that is passed as pageTitle further down.
            ViewBag.Title = QualaNor.Core.Resources.LocalizedText.Customers;
            Layout = null;
            WriteLiteral("\r\n");
            // Each partial is awaited before the next write, so the filter markup always comes
            // before the paginator markup.
            Write(await Html.PartialAsync("~/Views/Shared/DisplayTemplates/FilterTemplates/CustomerIndexFilter.cshtml"));
            WriteLiteral("\r\n");
            Write(await Html.PartialAsync("~/Views/Shared/DisplayTemplates/Paginators/CustomerPaginator.cshtml"));
            WriteLiteral("\r\n");
            Write(Html.Display("", "MiscTemplates"));
            WriteLiteral("\r\n\r\n<div class=\"container\" id=\"customerindex\">\r\n    <div data-bind=\"template: {\r\n         name: \'index-template\',\r\n         data: {\r\n             viewModel: $data,\r\n");
            // The trailing comma is part of this literal, so the object stays well formed either
            // way. When access is denied, "viewModel: $data," is followed directly by "resources",
            // and the add entry is left out.
            if (viewAuthorizationHandler.HasAccess("#//Customer/Edit/")) {
                WriteLiteral("addUrl: \'#//Customer/Edit/\',");
            }
            WriteLiteral("             resources: {\r\n                 pageTitle: \'");
            Write(Html.ForJs(QualaNor.Core.Resources.LocalizedText.Customers));
            WriteLiteral("\',\r\n                 emptyPrimaryMessage: \'");
            Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.Customer_Index_Empty_PrimaryMessage));
            WriteLiteral("\',\r\n                 emptySecondaryMessage: \'");
            Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.Customer_Index_Empty_SecondaryMessage));
            WriteLiteral("\',\r\n                 emptyBtnText: \'");
            Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.Customer_Index_Empty_BtnText));
            // filterTemplate and tableTemplate are template names that the index template receives
            // as plain strings.
            WriteLiteral("\'\r\n             },\r\n             filterTemplate: \'CustomerIndexFilter-template\',\r\n             tableTemplate: \'CustomerPaginator-template\'\r\n         }\r\n    }\"></div>\r\n</div>\r\n");
        }
    }
}
#pragma warning restore 1591
