#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore
    using global::Sylenix.Mvc.Extensions;

    #line default
    #line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"d8753c9fdd664c965ad05c21c22bb663ebc9806d948e66b34defc955a8355eec", @"/Views/ScopedSensorSettings/Index.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb0f26eb408aac389ab76239eb30aefc6c97063001a2322fbe4b4c15ffa5ae9e", @"/Views/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/ScopedSensorSettings/Index.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_ScopedSensorSettings_Index : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    #nullable disable
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            ViewBag.Title = QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Index_Title;
            Layout = null;
            WriteLiteral("\r\n");
            Write(await Html.PartialAsync("~/Views/Shared/DisplayTemplates/FilterTemplates/ScopedSensorSettingsIndexFilter.cshtml"));
            WriteLiteral("\r\n");
#nullable restore
#line 4 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
Write(Html.Display("", "MiscTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 5 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
Write(Html.Display("", "PaginatorTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n<div class=\"container\" id=\"scopedsensorsettingsindex\">\r\n    <div data-bind=\"template: {\r\n        name: \'index-template\',\r\n        data: {\r\n            viewModel: $data,\r\n");
#nullable restore
#line 11 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
             if (viewAuthorizationHandler.HasAccess("#//ScopedSensorSettings/Edit/")) {

#line default
#line hidden
#nullable disable
            WriteLiteral("addUrl: \'#//ScopedSensorSettings/Edit/\',");
#nullable restore
#line 11 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
                                                                                                     }

#line default
#line hidden
#nullable disable
            WriteLiteral("            resources: {\r\n                pageTitle: \'");
#nullable restore
#line 13 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
                       Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Index_Title));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                emptyPrimaryMessage: \'");
#nullable restore
#line 14 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
                                 Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Index_Empty_PrimaryMessage));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                emptySecondaryMessage: \'");
#nullable restore
#line 15 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
                                   Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Index_Empty_SecondaryMessage));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                emptyBtnText: \'");
#nullable restore
#line 16 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Index.cshtml"
                          Write(Html.ForJs(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Index_Empty_BtnText));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"'
            },
            filterTemplate: 'ScopedSensorSettingsIndexFilter-template',
            tableTemplate: 'ScopedSensorSettingsPaginator-template'
        }
    }""></div>
</div>
");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Sylenix.Mvc.Authorization.IViewAuthorizationHandler viewAuthorizationHandler { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IHtmlHelper<dynamic> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
