/*
 * Renders the company edit page as HTML: a fixed shell of markup with data-bind attributes, around
 * two forms, one for the company's own fields and one for its address. ExecuteAsync writes the
 * shell and calls WriteFormAsync twice. Each call runs the form tag helpers over a callback that
 * emits field markup through WriteBoundField and WriteEscaped. Both forms share _tagHelperContext
 * between a Begin and an End on the scope manager, so the calls run one after the other and never
 * overlap. Localized text from two resource classes is escaped before it is placed inside
 * attribute values.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Security;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Razor.Internal;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    using CoreText = QualaNor.Core.Resources.LocalizedText;
    using MvcText = QualaNor.Mvc.Resources.LocalizedText;

    internal sealed class Views_Company_Edit : RazorPage<object>
    {
        /// <summary>
        /// Ids passed to ScopeManager.Begin to tell the form scopes apart; the two values differ so
        /// each form block has its own id.
        /// </summary>
        private const string CompanyFormId = "dea161fbbe18c11ac5fd464d4bac5da829c83c80e6f22901f40a4ebbe5e3d9c36239";
        private const string AddressFormId = "dea161fbbe18c11ac5fd464d4bac5da829c83c80e6f22901f40a4ebbe5e3d9c312539";
        /// <summary>
        /// Newline plus spaces placed before each field block so the emitted markup lines up under
        /// the form's row div; it is whitespace only.
        /// </summary>
        private const string FieldIndent = "\r\n                                ";

        /// <summary>
        /// Static and shared across renders; added to both forms so each gets
        /// class="form-horizontal", and as an HtmlString the value is not encoded again.
        /// </summary>
        private static readonly TagHelperAttribute FormClassAttribute =
            new TagHelperAttribute("class", new HtmlString("form-horizontal"), HtmlAttributeValueStyle.DoubleQuotes);

        private readonly TagHelperRunner _tagHelperRunner = new TagHelperRunner();
        /// <summary>
        /// Holds the context of the form being written; Begin sets it and it is replaced by
        /// whatever End returns.
        /// </summary>
        private TagHelperExecutionContext _tagHelperContext;
        private TagHelperScopeManager _scopeManager;

        [RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;

        [RazorInject]
        public IUrlHelper Url { get; private set; } = default!;

        [RazorInject]
        public IViewComponentHelper Component { get; private set; } = default!;

        [RazorInject]
        public IJsonHelper Json { get; private set; } = default!;

        [RazorInject]
        public IHtmlHelper<object> Html { get; private set; } = default!;

        /// <summary>
        /// Created on first access and reused, with the page's own writing-scope methods so content
        /// written inside a form can be buffered for the tag helpers.
        /// </summary>
        private TagHelperScopeManager ScopeManager =>
            _scopeManager ??= new TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);

        public override async Task ExecuteAsync()
        {
            // No layout page wraps this output.
            Layout = null;
            WriteLiteral("\r\n");
            // Renders the FormTemplates and MiscTemplates display templates with an empty
            // expression, before any markup that names templates.
            Write(Html.Display("", "FormTemplates"));
            WriteLiteral("\r\n");
            Write(Html.Display("", "MiscTemplates"));
            WriteLiteral("\r\n\r\n<div id=\"companyedit\" class=\"container\">\r\n    <div class=\"row\" data-bind=\"with: Company\">\r\n        <div class=\"col-sm-12\" data-bind=\"if: IsLoaded\">\r\n            <div class=\"page-header\">\r\n                <div data-bind=\"template: { name: 'IsDeleted-template', data: { displayName: '");
            WriteEscaped(CoreText.Company);
            // Shows the localized new-company text while guid.isNullOrEmpty reports the ID empty,
            // otherwise the bound object itself.
            WriteLiteral("' } }\"></div>\r\n\r\n                <h3>\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? '");
            WriteEscaped(MvcText.Company_Edit_NewCompany);
            WriteLiteral("' : $data\"></span>\r\n                </h3>\r\n\r\n            </div>\r\n\r\n            <div class=\"page-container\">\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");
            await WriteFormAsync(CompanyFormId, WriteCompanyFields);
            // The address panel is shown only while Address is truthy, and bindings inside it are
            // scoped to Address.
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div class=\"panel panel-primary\" data-bind=\"visible: Address\">\r\n                    <div class=\"panel-body\" data-bind=\"with: Address\">\r\n                        <div class=\"row\">\r\n                            ");
            await WriteFormAsync(AddressFormId, WriteAddressFields);
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n\r\n            <div data-bind=\"template: { name: 'formSaveBtn-template' }\"></div>\r\n        </div>\r\n    </div>\r\n</div>");
        }

        /// <summary>
        /// Writes the company fields synchronously; it returns a completed task only to match the
        /// Func&lt;Task&gt; callback that WriteFormAsync expects.
        /// </summary>
        private Task WriteCompanyFields()
        {
            WriteBoundField("formInput-template", "Name", CoreText.Company_Name);
            WriteLiteral(FieldIndent + "<div class=\"form-group\">\r\n                                    <label class=\"col-sm-3 control-label\" for=\"inputTags\" data-bind=\"html: '");
            WriteEscaped(CoreText.Company_Tags);
            // Hidden select2 input allowing several tags; its suggestion list is TagOptions mapped
            // to each item's Value() and then evaluated.
            WriteLiteral("'\"></label>\r\n                                    <div class=\"col-sm-9\">\r\n                                        <input type=\"hidden\" class=\"select2\" id=\"inputTags\"\r\n                                               data-bind=\"value: TagValues, select2Query: { options: { tags: $data.TagOptions.select(function(u) { return u.Value(); })(), multiple: true } }, attr: { placeholder: '");
            WriteEscaped(CoreText.Tags);
            WriteLiteral("' }\" />\r\n                                    </div>\r\n                                </div>");
            WriteBoundField("formInput-template", "Code", CoreText.Company_Code);
            WriteBoundField("formInput-template", "ContactName", CoreText.Company_ContactName);
            WriteBoundField("formInput-template", "EmailAddress", CoreText.Company_EmailAddress);
            WriteBoundField("formInput-template", "Telephone", CoreText.Company_Telephone);
            WriteBoundField("formInput-template", "Url", CoreText.Company_Url);
            // Clicking calls addAddress on the context one level above Company, and the button
            // shows only while the company has no Address.
            WriteLiteral(FieldIndent + "<div data-bind=\"template: { name: 'formBtn-template', data: { click: $parent.addAddress, displayName: '");
            WriteEscaped(CoreText.Company_Edit_ListButtonText_AddAddress);
            WriteLiteral("' } }, visible: !$data.Address()\"></div>\r\n                            ");
            return Task.CompletedTask;
        }

        private Task WriteAddressFields()
        {
            // The field name _street is used as it stands, with the textarea template rather than
            // the input template.
            WriteBoundField("formTextArea-template", "_street", CoreText.Scope_Street);
            WriteBoundField("formInput-template", "City", CoreText.Scope_City);
            WriteBoundField("formInput-template", "State", CoreText.Scope_State);
            WriteBoundField("formInput-template", "ZipCode", CoreText.Scope_ZipCode);
            // $parents[1] is needed because these bindings sit two scopes deep, inside both
            // Company and Address.
            WriteLiteral(FieldIndent + "<div data-bind=\"template: { name: 'formBtn-template', data: { click: $parents[1].removeAddress, displayName: '");
            WriteEscaped(MvcText.Company_Edit_AddressButtonText_RemoveAddress);
            WriteLiteral("' } }\"></div>\r\n                            ");
            return Task.CompletedTask;
        }

        /// <summary>
        /// For example, ("formInput-template", "City", text) emits &lt;div data-bind="template: {
        /// name: 'formInput-template', data: { value: 'City', displayName: 'text' }
        /// }"&gt;&lt;/div&gt;; templateName and value go in as literals, so callers pass fixed
        /// identifiers, and only displayName is escaped.
        /// </summary>
        private void WriteBoundField(string templateName, string value, string displayName)
        {
            WriteLiteral(FieldIndent + "<div data-bind=\"template: { name: '" + templateName + "', data: { value: '" + value + "', displayName: '");
            WriteEscaped(displayName);
            WriteLiteral("' } }\"></div>");
        }

        private void WriteEscaped(string text)
        {
            // SecurityElement.Escape replaces <, >, &, " and ' with XML entities before the text
            // is written.
            Write(SecurityElement.Escape(text));
        }

        private async Task WriteFormAsync(string uniqueId, Func<Task> writeContent)
        {
            // Begin opens a form scope whose child content is produced by writeContent.
            _tagHelperContext = ScopeManager.Begin("form", TagMode.StartTagAndEndTag, uniqueId, writeContent);
            _tagHelperContext.Add(CreateTagHelper<FormTagHelper>());
            _tagHelperContext.Add(CreateTagHelper<RenderAtEndOfFormTagHelper>());
            _tagHelperContext.AddHtmlAttribute(FormClassAttribute);
            await _tagHelperRunner.RunAsync(_tagHelperContext);
            // If neither tag helper set the form body, the callback is run to fill it.
            if (!_tagHelperContext.Output.IsContentModified)
            {
                await _tagHelperContext.SetOutputContentAsync();
            }
            Write(_tagHelperContext.Output);
            // End runs after the output is written and closes the scope so the next form can
            // begin.
            _tagHelperContext = ScopeManager.End();
        }
    }
}
