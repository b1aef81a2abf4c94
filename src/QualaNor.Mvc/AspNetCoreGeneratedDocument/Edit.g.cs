#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Mvc.TagHelpers;
    #nullable restore
    using global::Sylenix.Mvc.Extensions;

    #line default
    #line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"2779eb1b286f15b4f427b3cda00ba37cd560e075b09b1ed70acaf6f14eba7712", @"/Views/ScopedSensorSettings/Edit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb0f26eb408aac389ab76239eb30aefc6c97063001a2322fbe4b4c15ffa5ae9e", @"/Views/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/ScopedSensorSettings/Edit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_ScopedSensorSettings_Edit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    #nullable disable
    {
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("form-horizontal"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("data-bind", new global::Microsoft.AspNetCore.Html.HtmlString("template: { foreach: SettingsProperties }"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext? __tagHelperExecutionContext = default;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string? __tagHelperStringValueBuffer = default;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier")]
        #pragma warning restore 169
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager? __backed__tagHelperScopeManager = default;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            Layout = null;
            WriteLiteral("\r\n");
#nullable restore
#line 5 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
Write(Html.Display("", "FormTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 6 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
Write(Html.Display("", "MiscTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n<div id=\"scopedsensorsettingsedit\" class=\"container\">\r\n    <div class=\"row\">\r\n        <div class=\"col-sm-12\">\r\n            <div class=\"page-header\" data-bind=\"with: ScopedSensorSettings\">\r\n                <div data-bind=\"template: { name: \'IsDeleted-template\', data: { displayName: \'");
#nullable restore
#line 11 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
                                                                                                                Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Edit_Sensorsetting));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' } }\"></div>\r\n\r\n                <h3 data-bind=\"with: SensorSettings\">\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? \'");
#nullable restore
#line 14 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
                                                                                  Write(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Edit_Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\' : $data.GroupName()\"></span>\r\n                </h3>\r\n            </div>\r\n\r\n            <div class=\"page-container\">\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "2779eb1b286f15b4f427b3cda00ba37cd560e075b09b1ed70acaf6f14eba77126838", async() => {
                WriteLiteral("\r\n                                <div data-bind=\"with: ScopedSensorSettings\">\r\n                                    <div data-bind=\"with: SensorSettings\">\r\n                                        <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'GroupName\', displayName: \'");
#nullable restore
#line 20 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
                                                                                                                                                                     Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.SensorSettings_Edit_Field_GroupName));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' } }\"></div>\r\n                                    </div>\r\n                                </div>\r\n                                <div data-bind=\"visible: guid.isNullOrEmpty($data.ScopedSensorSettingsID())\">\r\n                                    <div data-bind=\"template: { name: \'formSelect2Enum-template\', data: { value: \'SensorTypeId\', displayName: \'");
#nullable restore
#line 23 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
                                                                                                                                                                                               Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Sensor_SensorType));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', select2EnumOptions: { data: sensorTypeOptions } } }\"></div>\r\n                                </div>\r\n                            ");
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div data-bind=\"with: ScopedSensorSettings\">\r\n                    <div data-bind=\"template: { name: \'formEditScope-template\' }\"></div>\r\n                </div>\r\n\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\" data-bind=\"with: SensorType\">\r\n                            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "2779eb1b286f15b4f427b3cda00ba37cd560e075b09b1ed70acaf6f14eba771210117", async() => {
                WriteLiteral("\r\n                                <div data-bind=\"with: $parents[1].ScopedSensorSettings()\">\r\n                                    <div data-bind=\"with: SensorSettings\">\r\n                                        <!-- ko if: $parents[1].UnitConverter() -->\r\n                                        <div data-bind=\"template: { name: \'formInput-template\', data: { value: qualanor.units.unitconverter.display($data[$parents[1].Name()], $parents[1].UnitType()), displayName: ($parents[3].propertyNames && $parents[3].propertyNames[$parents[1].Name()]) || $parents[1].FullDisplayName() } }\"></div>\r\n                                        <!-- /ko -->\r\n                                        <!-- ko ifnot: $parents[1].UnitConverter() -->\r\n                                        <!-- ko if: $parents[1].TypeName() != \'Boolean\' -->\r\n                                        <div data-bind=\"template: { name: \'formInput-template\', data: { value: $parents[1].Name(), displayName: ($parents[3].propertyNam" +
                    "es && $parents[3].propertyNames[$parents[1].Name()]) || $parents[1].FullDisplayName() } }\"></div>\r\n                                        <!-- /ko -->\r\n                                        <!-- ko if: $parents[1].TypeName() == \'Boolean\' -->\r\n                                        <div data-bind=\"template: { name: \'formRadio-template\', data: { value: $parents[1].Name(), displayName: ($parents[3].propertyNames && $parents[3].propertyNames[$parents[1].Name()]) || $parents[1].FullDisplayName(), options: [{ value: true, text: \'");
#nullable restore
#line 33 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
                                                                                                                                                                                                                                                                                   Write(QualaNor.Mvc.Resources.LocalizedText.Option_Yes);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' }, { value: false, text: \'");
#nullable restore
#line 33 "C:\Users\builder\source\repos\qualanor\apps\qualanor\src\QualaNor.Mvc\Views\ScopedSensorSettings\Edit.cshtml"
                                                                                                                                                                                                                                                                                                                          Write(QualaNor.Mvc.Resources.LocalizedText.Option_No);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' }] } }\"></div>\r\n                                        <!-- /ko -->\r\n                                        <!-- /ko -->\r\n                                    </div>\r\n                                </div>\r\n                            ");
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n\r\n            <div data-bind=\"with: ScopedSensorSettings\">\r\n                <div data-bind=\"template: { name: \'formSaveBtn-template\' }\"></div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>");
        }
        #pragma warning restore 1998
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
