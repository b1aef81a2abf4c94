/*
 * Renders the qualification type edit page as HTML plus an inline script that the client binds
 * with Knockout. ExecuteAsync writes everything in one pass: a header partial, two display
 * templates, a script element that declares option arrays as globals, then a container bound to
 * QualificationType with two form panels and a save button. The script element and both forms are
 * tag helper elements. Each is rendered by opening a context from the lazily created scope
 * manager, running its helpers, writing the output and closing the context again. Localized texts
 * are HTML-encoded by Write, and those placed inside data-bind attributes pass through
 * SecurityElement.Escape first. Which fields appear is decided on the client by module checks and
 * by the PeriodType and IsRequiredForAllIssue values.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using QualaNor.Core.DbModels.OwnedTypes;
#nullable restore
#line 2 "/IssueReturn.Enterprise/Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/IssueReturn.Enterprise/Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/IssueReturn.Enterprise/Views/_ViewImports.cshtml"
using QualaNor.Modules.IssueReturn.Enterprise.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line 1 "/IssueReturn.Enterprise/Views/_ViewImports.cshtml"
using Sylenix;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/IssueReturn.Enterprise/Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/IssueReturn.Enterprise/Views/_ViewImports.cshtml"
using QualaNor.Core.Classes.Enums;

#line default
#line hidden
/// <summary>
/// The two checksum attributes tie this page class to Edit.cshtml and _ViewImports.cshtml by
/// SHA-256, so a runtime that watches the views can tell when either source no longer matches. The
/// Identifier metadata is the view path this class is found by. CreateNewOnMetadataUpdate asks hot
/// reload to build a fresh type on a change instead of patching this one in place.
/// </summary>
[Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"0eeb3e255a72f1f30b05d44b025468e9a3cdd88bf1fbde6e7a0885f80eb57b54", @"/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"60d5213c6d15c3f16d80cc02deb99598ef239dca2429851493fedbd743f96cf7", @"/IssueReturn.Enterprise/Views/_ViewImports.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class IssueReturn_Enterprise_Views_QualificationType_Edit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        /// <summary>
        /// Shared attribute objects reused on every render. This one is the script element's type
        /// attribute, and the next one is the form-horizontal class that both forms add to their
        /// output.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "text/javascript", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// HtmlString marks the class value as already encoded, so it is written as form-horizontal
        /// without further encoding.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("form-horizontal"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Context of the tag helper element being rendered at the moment. Begin replaces it and
        /// End restores the outer one, so it only describes an element between a Begin and its
        /// matching End.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext = default!;
        /// <summary>
        /// Each tag helper field is overwritten with a fresh CreateTagHelper instance at every
        /// element that uses it. The form fields serve both forms in turn, so the second form gets
        /// new instances rather than the first form's.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        /// <summary>
        /// One runner executes the helpers added to a context in the order they were added. It is
        /// created with the page and reused for the script element and both forms.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer = default!;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Created on first use and then kept for the page's lifetime. The scope manager receives
        /// the page's own Start and End writing-scope methods. While a tag helper's child content
        /// runs, Write and WriteLiteral therefore go into a buffer instead of straight into the
        /// response.
        /// </summary>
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
        #pragma warning disable 1998
        /// <summary>
        /// The order of writes matters. The header partial and the two display templates come
        /// first, then the script that declares the option arrays, then the markup whose Knockout
        /// bindings name those arrays and templates. Each tag helper element follows the same
        /// steps: Begin, add helpers and attributes, RunAsync, optional SetOutputContentAsync,
        /// Write, End. Leaving out an End would leave the following element nested in the wrong
        /// context.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 1 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
  
    // A null Layout renders this view without any layout page, so the response holds only what
    // this method writes, starting with the header partial.
    Layout = null;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
// The header partial is awaited and written before anything else, so its output precedes every
// other part of the page. The path starts with ~, so it resolves from the application root and not
// from this view's folder.
Write(await Html.PartialAsync("~/IssueReturn.Enterprise/Views/Shared/IssueReturnEnterpriseHeader.cshtml"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n");
#nullable restore
#line 7 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
// An empty expression makes Display render the current model with the display template named
// FormTemplates. The Knockout templates named further down are only referenced by this view, so
// they have to exist in the page by the time Knockout binds. These are formInput-template,
// formRadio-template, formSaveBtn-template and IsDeleted-template.
Write(Html.Display("", "FormTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 8 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
// The same call for the MiscTemplates display template, written right after FormTemplates and
// before the script element.
Write(Html.Display("", "MiscTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n");
            // Opens the script element as a tag helper scope. The lambda is the element's body,
            // run only when SetOutputContentAsync asks for content. The string argument is a
            // unique id for this element occurrence and differs from the ids of both forms.
            // Variables declared with var at the top level of a classic script become globals,
            // which is how bindings further down can name periodTypeOptions and
            // expirationPeriodUnitOptions.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "0eeb3e255a72f1f30b05d44b025468e9a3cdd88bf1fbde6e7a0885f80eb57b545889", async() => {
                WriteLiteral(@"

    var isRequiredOptions = [];
    isRequiredOptions.push({ id: true, text: '");
#nullable restore
#line 11 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                          // Write HTML-encodes the localized text before it lands
                                          // between the single quotes of the JS string literal. No
                                          // SecurityElement step is applied here, unlike the texts
                                          // placed inside data-bind attributes further down.
                                          Write(LocalizedText.QualificationType_IsRequiredForAllIssue_True);

#line default
#line hidden
#nullable disable
                WriteLiteral("' });\r\n    isRequiredOptions.push({ id: false, text: \'");
#nullable restore
#line 12 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                           Write(LocalizedText.QualificationType_IsRequiredForAllIssue_False);

#line default
#line hidden
#nullable disable
                // isClassifiedOptions gets three entries, keyed by id: null first with the all
                // label, then true and false with their own labels.
                WriteLiteral("\' });\r\n\r\n    var isClassifiedOptions = [];\r\n    isClassifiedOptions.push({ id: null, text: \'");
#nullable restore
#line 15 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                           Write(LocalizedText.QualificationType_Edit_Option_All);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });\r\n    isClassifiedOptions.push({ id: true, text: \'");
#nullable restore
#line 16 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                            Write(LocalizedText.QualificationType_Edit_Option_Classified);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });\r\n    isClassifiedOptions.push({ id: false, text: \'");
#nullable restore
#line 17 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                             Write(LocalizedText.QualificationType_Edit_Option_NonClassified);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"' });

    var workerTypeOptions = [];
    workerTypeOptions.push({ id: null, text: '");
#nullable restore
#line 20 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                         // workerTypeOptions begins with the all entry keyed by
                                         // id. The loop below then appends one entry per
                                         // WorkerType member.
                                         Write(LocalizedText.QualificationType_Edit_Option_All);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });\r\n");
#nullable restore
#line 21 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
     // Enum.GetValues returns the members sorted by their underlying value, so that is the order
     // of the pushes. Each iteration writes a whole push statement with no line break, so all
     // pushes end up on one script line, separated only by their semicolons.
     foreach (var value in Enum.GetValues(typeof(WorkerType)))
    {

#line default
#line hidden
#nullable disable
                WriteLiteral("workerTypeOptions.push({ value: ");
#nullable restore
#line 23 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                   // value is a boxed enum, so the cast unboxes it to
                                                   // its number. This works for an int-based enum; for
                                                   // any other underlying type the unbox throws
                                                   // InvalidCastException. For a member with value 2
                                                   // and display string Foo, the loop writes
                                                   // workerTypeOptions.push({ value: 2, text: 'Foo'
                                                   // });.
                                                   Write((int)value);

#line default
#line hidden
#nullable disable
                WriteLiteral(", text: \'");
#nullable restore
#line 23 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                    // Html.Raw writes the display string without HTML
                                                                    // encoding, so it reaches the script between the
                                                                    // single quotes exactly as ToDisplayString returns
                                                                    // it.
                                                                    Write(Html.Raw(((WorkerType)value).ToDisplayString()));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });");
#nullable restore
#line 23 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                        }

#line default
#line hidden
#nullable disable
                // periodTypeOptions has no null entry, so the PeriodType radio it feeds offers
                // only QualificationPeriodType members.
                WriteLiteral("\r\n    var periodTypeOptions = [];\r\n");
#nullable restore
#line 25 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
     // The same loop shape as for WorkerType. Numbers are written unquoted, so the entries hold JS
     // numbers, which matters for the strict PeriodType() === 0 and === 1 tests in the markup.
     foreach (var value in Enum.GetValues(typeof(QualificationPeriodType)))
    {

#line default
#line hidden
#nullable disable
                WriteLiteral("periodTypeOptions.push({ value: ");
#nullable restore
#line 27 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                    Write((int)value);

#line default
#line hidden
#nullable disable
                WriteLiteral(", text: \'");
#nullable restore
#line 27 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                      Write(Html.Raw(((QualificationPeriodType)value).ToDisplayString()));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });");
#nullable restore
#line 27 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                  }

#line default
#line hidden
#nullable disable
                // Only three units are listed, each written out by hand rather than by looping
                // over DateTimeIntervalUnit. The ids sit inside quotes, so they are JS strings: a
                // unit numbered 1 becomes id: '1', not id: 1. This array feeds the select2Enum
                // binding of ExpirationPeriodUnit in the first form.
                WriteLiteral("\r\n    var expirationPeriodUnitOptions = [];\r\n    expirationPeriodUnitOptions.push({ id: \'");
#nullable restore
#line 29 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                      Write((int)DateTimeIntervalUnit.Day);

#line default
#line hidden
#nullable disable
                WriteLiteral("\', text: \'");
#nullable restore
#line 29 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                             Write(Html.Raw(DateTimeIntervalUnit.Day.ToDisplayString()));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });\r\n    expirationPeriodUnitOptions.push({ id: \'");
#nullable restore
#line 30 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                      Write((int)DateTimeIntervalUnit.Month);

#line default
#line hidden
#nullable disable
                WriteLiteral("\', text: \'");
#nullable restore
#line 30 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                               Write(Html.Raw(DateTimeIntervalUnit.Month.ToDisplayString()));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });\r\n    expirationPeriodUnitOptions.push({ id: \'");
#nullable restore
#line 31 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                      Write((int)DateTimeIntervalUnit.Year);

#line default
#line hidden
#nullable disable
                WriteLiteral("\', text: \'");
#nullable restore
#line 31 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                              Write(Html.Raw(DateTimeIntervalUnit.Year.ToDisplayString()));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' });\r\n\r\n");
            }
            );
            // Only the Type property is set, from the shared text/javascript attribute. The same
            // attribute is also recorded on the context so it is part of the output element.
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.Type = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // IsContentModified stays false unless a helper set the content itself. In that case
            // SetOutputContentAsync runs the body lambda, which is the point where the option
            // arrays are actually produced.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End restores the context that was active before Begin, here the page level, so the
            // next Begin starts a sibling element rather than a nested one.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The whole form sits inside with: QualificationType and if: IsLoaded. Bindings below
            // therefore resolve against that object, and nothing inside is rendered until IsLoaded
            // is truthy.
            WriteLiteral("\r\n\r\n<div id=\"issuereturnenterprisequalificationtypeedit\" class=\"container\">\r\n    <div class=\"row\" data-bind=\"with: QualificationType\">\r\n        <div class=\"col-sm-12\" data-bind=\"if: IsLoaded\">\r\n            <div class=\"page-header\">\r\n                <div data-bind=\"template: { name: \'IsDeleted-template\', data: { displayName: \'");
#nullable restore
#line 46 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                        // The text is placed inside a single-quoted JS
                                                                                        // string inside a double-quoted data-bind attribute.
                                                                                        // SecurityElement.Escape turns quotes and angle
                                                                                        // brackets into entities so a translation cannot end
                                                                                        // either one. For example, It's → It&apos;s, which
                                                                                        // Write then encodes once more. The attribute
                                                                                        // decodes one layer, and the html binding renders
                                                                                        // the remaining &apos; as an apostrophe.
                                                                                        Write(System.Security.SecurityElement.Escape(LocalizedText.QualificationType_Edit_QualificationType));

#line default
#line hidden
#nullable disable
            // The title binding shows the localized edit title while guid.isNullOrEmpty reports
            // ID() as empty, and the record's Code otherwise. This text goes through Write only,
            // without SecurityElement.Escape.
            WriteLiteral("\' } }\"></div>\r\n\r\n                <h3>\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? \'");
#nullable restore
#line 49 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                       Write(LocalizedText.QualificationType_Edit_Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\' : $data.Code\"></span>\r\n                </h3>\r\n            </div>\r\n\r\n            <div class=\"page-container\">\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");
            // The first form holds the Code and Name inputs, the asset categories picker, the
            // period type choice and the expiration inputs. Its body runs inside its own scope,
            // opened here and closed by the End after its runner.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "0eeb3e255a72f1f30b05d44b025468e9a3cdd88bf1fbde6e7a0885f80eb57b5415823", async() => {
                WriteLiteral("\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Code\', displayName: \'");
#nullable restore
#line 54 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                             // Labels here use the fully qualified
                                                                                                                                             // QualaNor.Core.Resources.LocalizedText, while the
                                                                                                                                             // unqualified LocalizedText used elsewhere resolves
                                                                                                                                             // through the usings at the top.
                                                                                                                                             Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_Code));

#line default
#line hidden
#nullable disable
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Name\', displayName: \'");
#nullable restore
#line 55 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                             Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_Name));

#line default
#line hidden
#nullable disable
                // The asset-category picker exists only when the MeltaVio module is enabled. It
                // is a multiple select2 bound to AssetTypeCategoryIds, which receives the chosen
                // ids. An empty selection shows the '-' placeholder.
                WriteLiteral(@"' } }""></div>
                                <!-- ko if: (QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('MeltaVio')) -->
                                <div class=""form-group"">
                                    <label class=""col-sm-3 control-label"" for=""inputAssetTypeCategories"" data-bind=""html: '");
#nullable restore
#line 58 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                               Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_AssetTypeCategories));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"'""></label>
                                    <div class=""col-sm-9"">
                                        <input type=""hidden"" class=""select2"" id=""inputAssetTypeCategories""
                                               data-bind=""value: AssetTypeCategoryIds, select2Query: { initUrl: '/AssetTypeCategories/GetOption', queryUrl: '/AssetTypeCategories/GetOptions', orderBy: 'Name', options: { placeholder: '-', multiple: true } }"" />
                                    </div>
                                </div>
                                <!-- /ko -->
                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line 63 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                             // The module name is read from a new
                                                                                             // DcsCompatibilityModule instance at render time and
                                                                                             // written into the ko if. The PeriodType radio and
                                                                                             // its help text therefore appear only when that
                                                                                             // module is enabled on the client. The later checks
                                                                                             // use the literal 'DcsCompatibility' instead of this
                                                                                             // lookup.
                                                                                             Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\') -->\r\n                                <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'PeriodType\', displayName: \'");
#nullable restore
#line 64 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                                  // formRadio-template receives the global
                                                                                                                                                  // periodTypeOptions by name, so it relies on the
                                                                                                                                                  // script element above having been parsed first.
                                                                                                                                                  Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_PeriodType));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', options: periodTypeOptions } }\"></div>\r\n                                <div class=\"form-group\">\r\n                                    <div class=\"col-sm-offset-3 col-sm-9\">\r\n                                        <p class=\"help-block\">\r\n                                            <span data-bind=\"if: PeriodType() === 0\">");
#nullable restore
#line 67 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                               // SecurityElement.Escape turns <, >, &, double quote
                                                                               // and apostrophe into entities, and Html.Raw stops
                                                                               // Write from encoding them a second time, so the
                                                                               // browser shows the original characters as text. For
                                                                               // example, A < B is written as A &lt; B and displays
                                                                               // as A < B.
                                                                               Write(Html.Raw(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_PeriodType_Automatic_Description)));

#line default
#line hidden
#nullable disable
                WriteLiteral("</span>\r\n                                            <span data-bind=\"if: PeriodType() === 1\">");
#nullable restore
#line 68 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                               // Shown only while PeriodType() is exactly 1. Since
                                                                               // === does no type conversion, a string '1' would
                                                                               // show neither description.
                                                                               Write(Html.Raw(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_PeriodType_Manual_Description)));

#line default
#line hidden
#nullable disable
                // The expiration section comes after the module block closes. Its inputs therefore
                // follow PeriodType() === 0 whether or not the PeriodType radio itself is shown.
                WriteLiteral("</span>\r\n                                        </p>\r\n\r\n                                    </div>\r\n                                </div>\r\n                                <!-- /ko -->\r\n                                <!-- ko if: PeriodType() === 0 -->\r\n                                <div class=\"form-group\">\r\n                                    <label class=\"col-sm-3 control-label\" data-bind=\"html: \'");
#nullable restore
#line 76 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                    Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_ExpirationPeriod));

#line default
#line hidden
#nullable disable
                // Quantity and unit are separate observables. The text box feeds
                // ExpirationPeriodQuantity, and the select2Enum list built from
                // expirationPeriodUnitOptions feeds ExpirationPeriodUnit. allowClear lets the user
                // empty the unit again.
                WriteLiteral(@"'""></label>
                                    <div class=""col-sm-3"">
                                        <div class=""input-group"">
                                            <input type=""text"" class=""form-control"" data-bind=""value: ExpirationPeriodQuantity"" />
                                            <span class=""input-group-btn"">
                                                <input type=""hidden"" class=""select2"" data-bind=""select2Enum: { value: ExpirationPeriodUnit, options: { data: expirationPeriodUnitOptions, allowClear: true } }"" />
                                            </span>
                                        </div>
                                    </div>
                                </div>
                                <!-- /ko -->

                            ");
            }
            );
            // Two helpers share the form's context. FormTagHelper handles the form element and
            // RenderAtEndOfFormTagHelper writes any content queued for the end of the form.
            // RunAsync runs them in that order.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            // The form-horizontal class is added as a plain HTML attribute, not bound to a helper
            // property.
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // Closing this form's scope returns to the page level before the second panel's markup
            // is written.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");
            // The second form holds the requirement settings. Its scope id differs from the first
            // form's, so each form element keeps its own identity.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "0eeb3e255a72f1f30b05d44b025468e9a3cdd88bf1fbde6e7a0885f80eb57b5423500", async() => {
                WriteLiteral("\r\n                                <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'IsRequiredForAllIssue\', displayName: \'");
#nullable restore
#line 103 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                                      Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_IsRequiredForAllIssue));

#line default
#line hidden
#nullable disable
                // The options here are inline booleans keyed by value. They are written into the
                // binding directly rather than read from the isRequiredOptions array in the
                // script.
                WriteLiteral("\', options: [{ value: true, text: \'");
#nullable restore
#line 103 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                                                                                                                                                                                                                                               Write(LocalizedText.QualificationType_IsRequiredForAllIssue_True);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' }, { value: false, text: \'");
#nullable restore
#line 103 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                                                                                                                                                                                                                                                                                                                                                                                             Write(LocalizedText.QualificationType_IsRequiredForAllIssue_False);

#line default
#line hidden
#nullable disable
                // Two complementary ko blocks choose the description shown for true. Exactly one
                // of them renders, depending on whether DcsCompatibility is enabled, and each span
                // also needs IsRequiredForAllIssue to be truthy.
                WriteLiteral("\' }] } }\"></div>\r\n\r\n                                <div class=\"form-group\">\r\n                                    <div class=\"col-sm-offset-3 col-sm-9\">\r\n                                        <p class=\"help-block\">\r\n                                            <!-- ko ifnot: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'DcsCompatibility\') -->\r\n                                            <span data-bind=\"if: IsRequiredForAllIssue\">");
#nullable restore
#line 108 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                   Write(Html.Raw(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_IsRequiredForAllIssue_True_Description)));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"</span>
                                            <!-- /ko -->
                                            <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('DcsCompatibility') -->
                                            <span data-bind=""if: IsRequiredForAllIssue"">");
#nullable restore
#line 111 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                   // Same Raw plus Escape pattern as above, here with
                                                                                   // the module-specific description text.
                                                                                   Write(Html.Raw(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_IsRequiredForAllIssue_True_DcsCompatibility_Description)));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"</span>
                                            <!-- /ko -->
                                            <span data-bind=""ifnot: IsRequiredForAllIssue"">");
#nullable restore
#line 113 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                // The false description does not depend on the
                                                                                // module and shows whenever IsRequiredForAllIssue is
                                                                                // falsy.
                                                                                Write(Html.Raw(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_IsRequiredForAllIssue_False_Description)));

#line default
#line hidden
#nullable disable
                // The nested ko blocks mean IsClassified and WorkerType appear only when
                // IsRequiredForAllIssue is truthy and DcsCompatibility is enabled. If either
                // condition is false, both radios are removed from the page.
                WriteLiteral(@"</span>
                                        </p>
                                    </div>
                                </div>

                                <!-- ko if: IsRequiredForAllIssue -->
                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('DcsCompatibility') -->
                                <div data-bind=""template: {
                                         name: 'formRadio-template',
                                         data: {
                                            value: 'IsClassified',
                                            displayName: '");
#nullable restore
#line 122 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                     Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_IsClassified));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"',
                                            options: [
                                                { value: null, text: '");
#nullable restore
#line 124 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                 // null heads the list as the all choice, beside true
                                                                 // and false, giving this radio three states.
                                                                 Write(LocalizedText.QualificationType_Edit_Option_All);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' },\r\n                                                { value: true, text: \'");
#nullable restore
#line 125 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                  Write(LocalizedText.QualificationType_Edit_Option_Classified);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' },\r\n                                                { value: false, text: \'");
#nullable restore
#line 126 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                   Write(LocalizedText.QualificationType_Edit_Option_NonClassified);

#line default
#line hidden
#nullable disable
                // The WorkerType options are written out member by member here, rather than taken
                // from workerTypeOptions. Adding a WorkerType member therefore adds it to the
                // script array but not to this radio.
                WriteLiteral("\' },\r\n                                            ]\r\n                                        }\r\n                                    }\"></div>\r\n\r\n                                <div data-bind=\"template: {\r\n                                         name: \'formRadio-template\',\r\n                                         data: {\r\n                                            value: \'WorkerType\',\r\n                                            displayName: \'");
#nullable restore
#line 133 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                     Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.QualificationType_WorkerType));

#line default
#line hidden
#nullable disable
                WriteLiteral("\',\r\n                                            options: [\r\n                                                { value: null, text: \'");
#nullable restore
#line 135 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                 Write(LocalizedText.QualificationType_Edit_Option_All);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' },\r\n                                                { value: ");
#nullable restore
#line 136 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                     // Casting a named member to int writes its
                                                     // underlying number unquoted, so these radio values
                                                     // are JS numbers, as in the script array.
                                                     Write((int)WorkerType.Employee);

#line default
#line hidden
#nullable disable
                WriteLiteral(", text: \'");
#nullable restore
#line 136 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                          Write(LocalizedText.QualificationType_Edit_Option_Employee);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' },\r\n                                                { value: ");
#nullable restore
#line 137 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                     Write((int)WorkerType.Contractor);

#line default
#line hidden
#nullable disable
                WriteLiteral(", text: \'");
#nullable restore
#line 137 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                            Write(LocalizedText.QualificationType_Edit_Option_Contractor);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' },\r\n                                                { value: ");
#nullable restore
#line 138 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                     Write((int)WorkerType.Visitor);

#line default
#line hidden
#nullable disable
                WriteLiteral(", text: \'");
#nullable restore
#line 138 "/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml"
                                                                                         Write(LocalizedText.QualificationType_Edit_Option_Visitor);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"' },
                                            ]
                                        }
                                    }""></div>
                                <!-- /ko -->
                                <!-- /ko -->

                            ");
            }
            );
            // Same helper pair and steps as the first form, with fresh instances assigned to the
            // same fields.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The save button template is written after both panels but still inside if: IsLoaded,
            // so it appears only together with the forms.
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n\r\n            <div data-bind=\"template: { name: \'formSaveBtn-template\' }\"></div>\r\n        </div>\r\n    </div>\r\n</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are filled in before ExecuteAsync runs. Html is the one
        /// the body uses, for PartialAsync, Display and Raw.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        /// <summary>
        /// Html is typed for a dynamic model because the page itself is a RazorPage&lt;dynamic&gt;.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
