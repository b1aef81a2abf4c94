#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line (1,2)-(1,10) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
using QualaNor.Core

#line default
#line hidden
#nullable disable
    ;
#nullable restore
#line (2,2)-(2,17) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
using QualaNor.Modules

#line default
#line hidden
#nullable disable
    ;
#nullable restore
#line (3,2)-(3,12) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
using Sylenix

#line default
#line hidden
#nullable disable
    ;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Sylenix.Mvc.Extensions;
    using QualaNor.Core.Resources;
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"cf83c2bcc2e242c1240d8e28ae62f32e1b1f7872c056c07a160ddf218b076ec1", @"/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class TldDose_Views_PassiveDosimetryRecord_Edit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            Layout = null;
            Write(await Html.PartialAsync("~/TldDose/Views/Shared/TldDoseHeader.cshtml"));
            WriteLiteral("\r\n\r\n");
            Write(Html.Display("", "FormTemplates"));
            WriteLiteral("\r\n");
            Write(Html.Display("", "MiscTemplates"));
            WriteLiteral("\r\n\r\n<script type=\"text/javascript\">\r\n\r\n    var tldStatusOptions = [];\r\n");
#nullable restore
#line (81,6)-(86,63) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
foreach (QualaNor.Core.DbModels.OwnedTypes.TldStatus value in Enum.GetValues(typeof(QualaNor.Core.DbModels.OwnedTypes.TldStatus)))
{

#line default
#line hidden
#nullable disable
            WriteLiteral("tldStatusOptions.push({id: ");
#nullable restore
#line (83,49)-(83,55) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write((int)value);

#line default
#line hidden
#nullable disable
            WriteLiteral(", text: \'");
#nullable restore
#line (83,67)-(83,98) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.Raw(Html.ForJs(value.ToDisplayString())));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' });");
#nullable restore
#line (83,100)-(84,1) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
    var isLegalOptions  = [];
    isLegalOptions.push({ id: true, text: '");
#nullable restore
#line (88,44)-(88,100) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.Raw(Html.ForJs(QualaNor.Modules.TldDose.Resources.LocalizedText.PassiveDosimetryRecord_IsLegal_True)));

#line default
#line hidden
#nullable disable
            WriteLiteral("' });\r\n    isLegalOptions.push({ id: false, text: \'");
#nullable restore
#line (89,44)-(89,101) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.Raw(Html.ForJs(QualaNor.Modules.TldDose.Resources.LocalizedText.PassiveDosimetryRecord_IsLegal_False)));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' });
</script>

<div id=""tlddosepassivedosimetryrecordedit"" class=""container"">
    <div class=""row"" data-bind=""with: PassiveDosimetryRecord"">
        <div class=""col-sm-12"" data-bind=""if: IsLoaded"">
            <div class=""page-header"">
                <div data-bind=""template: { name: 'IsDeleted-template', data: { displayName: '");
#nullable restore
#line (98,97)-(98,189) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(QualaNor.Modules.TldDose.Resources.LocalizedText.PassiveDosimetryRecord_Edit_PassiveDosimetryRecord));

#line default
#line hidden
#nullable disable
            WriteLiteral("' } }\"></div>\r\n\r\n                <h3>\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? \'");
#nullable restore
#line (101,79)-(101,157) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(QualaNor.Modules.TldDose.Resources.LocalizedText.PassiveDosimetryRecord_Edit_Title));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' : \'");
#nullable restore
#line (101,174)-(101,236) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' ""></span>
                </h3>
            </div>

            <div class=""page-container"">
                <div class=""panel panel-primary"">
                    <div class=""panel-body"">
                        <div class=""row"">
                            <form class=""form-horizontal"">
                                <div class=""form-group"">
                                    <label class=""col-sm-3 control-label"">");
#nullable restore
#line (110,78)-(110,144) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_User));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</label>
                                    <div class=""col-sm-9"">
                                        <input type=""hidden"" class=""select2"" data-bind=""value: UserId, attr: { readonly: !guid.isNullOrEmpty(sylenix.spa.pagecontroller.activequery.userId) }, select2Query: { initUrl: '/Users/GetOption', queryUrl: '/Users/GetOptions', orderBy: 'FullName', options: { allowClear: false } }"" />
                                    </div>
                                </div>
                                <div data-bind=""template: { name: 'formDatePicker-template', data: { datepickerOptions: { format: 'MM/YYYY', useCurrent: 'month' }, value: 'IssuePeriod', displayName: '");
#nullable restore
#line (113,222)-(113,282) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord_IssuePeriod));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' } }""></div>
                                <div data-bind=""template: { name: 'formNumberInput-template', data: { value: 'IssueNumber', displayName: '");
#nullable restore
#line (114,136)-(114,201) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord_IssueNumber));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' } }""></div>
                                <div data-bind=""template: { name: 'formDatePicker-template', data: { value: 'DateIssued', displayName: '");
#nullable restore
#line (115,136)-(115,200) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord_DateIssued));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' } }""></div>
                                <div data-bind=""template: { name: 'formDatePicker-template', data: { value: 'DateReturned', displayName: '");
#nullable restore
#line (116,136)-(116,202) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord_DateReturned));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' } }""></div>
                                <div data-bind=""template: { name: 'formRadio-template', data: { value: 'IsLegal', displayName: '");
#nullable restore
#line (117,131)-(117,191) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord_IsLegal));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"', 
                                    options: [{ value: true, text: '");
#nullable restore
#line (118,69)-(118,131) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(QualaNor.Modules.TldDose.Resources.LocalizedText.PassiveDosimetryRecord_IsLegal_True);

#line default
#line hidden
#nullable disable
            WriteLiteral("\' }, { value: false, text: \'");
#nullable restore
#line (118,103)-(118,161) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(QualaNor.Modules.TldDose.Resources.LocalizedText.PassiveDosimetryRecord_IsLegal_False);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' }] } }""></div>
                                <div data-bind=""template: { name: 'formTextArea-template', data: { value: 'IrrInvestigation', displayName: '");
#nullable restore
#line (119,143)-(119,209) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.PassiveDosimetryRecord_IrrInvestigation));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' } }""></div>
                            </form>
                        </div>
                    </div>
                </div>
                <div class=""panel panel-primary"">
                    <div class=""panel-heading"">
                        <h3 class=""panel-title"">");
#nullable restore
#line (125,51)-(125,117) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_TldAssignments));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</h3>
                    </div>
                    <div class=""panel-body"">
                        <div class=""row"">
                            <form class=""form-horizontal"">
                                <div class=""form-group"">
                                    <label class=""col-sm-3 control-label"">");
#nullable restore
#line (129,78)-(129,149) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_HeadTldAssignment));

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                    <div data-bind=\"template: { name: \'tld-assignment-template\', data: HeadTldAssignment }\"></div>\r\n                                </div>\r\n                                <div class=\"form-group\">\r\n                                    <label class=\"col-sm-3 control-label\">");
#nullable restore
#line (133,78)-(133,154) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_RightArmTldAssignment));

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                    <div data-bind=\"template: { name: \'tld-assignment-template\', data: RightArmTldAssignment }\"></div>\r\n                                </div>\r\n                                <div class=\"form-group\">\r\n                                    <label class=\"col-sm-3 control-label\">");
#nullable restore
#line (137,78)-(137,153) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_LeftArmTldAssignment));

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                    <div data-bind=\"template: { name: \'tld-assignment-template\', data: LeftArmTldAssignment }\"></div>\r\n                                </div>\r\n                                <div class=\"form-group\">\r\n                                    <label class=\"col-sm-3 control-label\">");
#nullable restore
#line (141,78)-(141,154) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_RightLegTldAssignment));

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                    <div data-bind=\"template: { name: \'tld-assignment-template\', data: RightLegTldAssignment }\"></div>\r\n                                </div>\r\n                                <div class=\"form-group\">\r\n                                    <label class=\"col-sm-3 control-label\">");
#nullable restore
#line (145,78)-(145,153) "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForHtml(LocalizedText.PassiveDosimetryRecord_LeftLegTldAssignment));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</label>
                                    <div data-bind=""template: { name: 'tld-assignment-template', data: LeftLegTldAssignment }""></div>
                                </div>
                            </form>

                        </div>
                    </div>
                </div>
            </div>

            <div data-bind=""template: { name: 'formSaveBtn-template' }""></div>
        </div>
    </div>
</div>

<script type=""text/html"" id=""tld-assignment-template"">
    <div class=""col-sm-2"">
        <input type=""hidden"" class=""select2""
                data-bind=""value: AssetId, select2Query: { initUrl: '/Assets/GetOption', queryUrl: '/Assets/GetOptions', filter: $parents[1].SensorFilter, orderBy: 'SerialNo', options: { allowClear: true, placeholder: '");
#nullable restore
#line 166 "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.TldAssignment_Asset));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' } }"" />
    </div>
    <div class=""col-sm-2"">
        <input type=""number"" class=""form-control"" data-bind=""value: qualanor.units.unitconverter.display(Dose, 'Dose'), attr: { placeholder: '");
#nullable restore
#line 168 "/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml"
Write(Html.ForJs(LocalizedText.TldAssignment_Dose));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' + ' (' + qualanor.global.unitsconfiguration['Dose']().DisplayName + ')' }"">
    </div>
    <div class=""col-sm-2"">
        <input type=""hidden"" class=""select2"" data-bind=""select2Enum: { value: Status, options: { data: tldStatusOptions, allowClear: true } }"" />
    </div>
</script>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
