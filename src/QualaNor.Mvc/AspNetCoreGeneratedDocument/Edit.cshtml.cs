/*
 * Renders the customer edit page as a fragment of HTML with data-bind attributes that client-side
 * code binds to a Customer object and its optional Address. ExecuteAsync writes the markup in
 * document order and puts localized labels inside single-quoted strings in the attributes. Its two
 * calls to RenderFormAsync produce the two forms, one for the customer fields and one for the
 * address fields. RenderFormAsync runs the form tag helpers through a scope manager that is
 * created on first use. The manager points at this page's writing-scope methods, so each body
 * callback's output becomes the form's content.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Razor.Internal;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Hosting;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using Microsoft.AspNetCore.Razor.TagHelpers;

    [RazorCompiledItemMetadata("Identifier", "/Views/Customer/Edit.cshtml")]
    internal sealed class Views_Customer_Edit : RazorPage<object>
    {
        /// <summary>
        /// Both forms share this one static instance, so each is emitted with
        /// class="form-horizontal".
        /// </summary>
        private static readonly TagHelperAttribute FormHorizontalClass =
            new TagHelperAttribute("class", new HtmlString("form-horizontal"), HtmlAttributeValueStyle.DoubleQuotes);

        private readonly TagHelperRunner _tagHelperRunner = new TagHelperRunner();
        /// <summary>
        /// Stays null until the first form renders and ScopeManager creates it.
        /// </summary>
        private TagHelperScopeManager _scopeManager;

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

        /// <summary>
        /// Creating the manager lazily with this page's Start/EndTagHelperWritingScope means text
        /// written inside a form body is captured as that form's content. Without this it would go
        /// straight to the page output.
        /// </summary>
        private TagHelperScopeManager ScopeManager
        {
            get
            {
                if (_scopeManager == null)
                {
                    _scopeManager = new TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return _scopeManager;
            }
        }

        public override async Task ExecuteAsync()
        {
            // With no layout, the view's output is only the markup below.
            Layout = null;
            WriteLiteral("\r\n");
            // The expression is empty, so the display template named FormTemplates receives the
            // whole model.
            Write(Html.Display("", "FormTemplates"));
            WriteLiteral("\r\n");
            Write(Html.Display("", "MiscTemplates"));
            WriteLiteral("\r\n\r\n<div id=\"customeredit\" class=\"container\">\r\n    <div class=\"row\" data-bind=\"with: Customer\">\r\n        <div class=\"col-sm-12\" data-bind=\"if: IsLoaded\">\r\n            <div class=\"page-header\">\r\n                <div data-bind=\"template: { name: \'IsDeleted-template\', data: { displayName: \'");
            // SecurityElement.Escape turns XML special characters into entities, so a label such
            // as O'Neil becomes O&apos;Neil. An apostrophe in the label therefore cannot end the
            // single-quoted displayName string early.
            Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.Customer_Edit_Customer));
            // A customer whose ID is empty gets the new-customer text as its title, and any other
            // customer gets $data itself.
            WriteLiteral("\' } }\"></div>\r\n\r\n                <h3>\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? \'");
            Write(QualaNor.Mvc.Resources.LocalizedText.Customer_Edit_NewCustomer);
            WriteLiteral("\' : $data\"></span>\r\n                </h3>\r\n\r\n            </div>\r\n\r\n            <div class=\"page-container\">\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");
            // The body callback writes synchronously and returns a completed task. The call is
            // awaited so the form appears before the literal that follows.
            await RenderFormAsync("5c0077f56e86e6a881100bef6eb91ccedaaa374c25407750b049eb88d865aca06268", () =>
            {
                WriteLiteral("\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Name\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_Name));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'AssetIdPrefix\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_AssetIdPrefix));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'ContactName\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_ContactName));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'EmailAddress\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_EmailAddress));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Telephone\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_Telephone));
                // The button sits inside "with: Customer", so $parent is the root binding context
                // that owns addAddress. The visible binding hides the button once Address has a
                // value.
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formBtn-template\', data: { click: $parent.addAddress, displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.Customer_Edit_ListButtonText_AddAddress));
                WriteLiteral("\' } }, visible: !$data.Address()\"></div>\r\n                            ");
                return Task.CompletedTask;
            });
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div class=\"panel panel-primary\" data-bind=\"visible: Address\">\r\n                    <div class=\"panel-body\" data-bind=\"with: Address\">\r\n                        <div class=\"row\">\r\n                            ");
            // The second form sits inside "with: Address", and its panel is visible only while
            // Address is set, which is the reverse of the add button.
            await RenderFormAsync("5c0077f56e86e6a881100bef6eb91ccedaaa374c25407750b049eb88d865aca010839", () =>
            {
                // The street field uses the text-area template, and it binds _street rather than a
                // plain property name.
                WriteLiteral("\r\n                                <div data-bind=\"template: { name: \'formTextArea-template\', data: { value: \'_street\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_Street));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'City\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_City));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'State\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_State));
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'ZipCode\', displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Scope_ZipCode));
                // From the Address context, $parents[0] is the Customer and $parents[1] is the
                // root. removeAddress is therefore looked up on the same object that addAddress
                // came from.
                WriteLiteral("\' } }\"></div>\r\n                                <div data-bind=\"template: { name: \'formBtn-template\', data: { click: $parents[1].removeAddress, displayName: \'");
                Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.Customer_Edit_AddressButtonText_RemoveAddress));
                WriteLiteral("\' } }\"></div>\r\n                            ");
                return Task.CompletedTask;
            });
            // The save button template is placed after both panels but stays inside the "if:
            // IsLoaded" block.
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n\r\n            <div data-bind=\"template: { name: \'formSaveBtn-template\' }\"></div>\r\n        </div>\r\n    </div>\r\n</div>");
        }

        /// <summary>
        /// Begin opens a tag helper scope, and End closes it once the output has been written, so
        /// every Begin is paired with an End. The two call sites pass different uniqueId values,
        /// which keeps each form's context separate.
        /// </summary>
        private async Task RenderFormAsync(string uniqueId, Func<Task> renderBody)
        {
            TagHelperExecutionContext context = ScopeManager.Begin("form", TagMode.StartTagAndEndTag, uniqueId, renderBody);
            context.Add(CreateTagHelper<FormTagHelper>());
            context.Add(CreateTagHelper<RenderAtEndOfFormTagHelper>());
            context.AddHtmlAttribute(FormHorizontalClass);
            // FormTagHelper and RenderAtEndOfFormTagHelper run first, and either one may replace
            // the element's content.
            await _tagHelperRunner.RunAsync(context);
            // If no tag helper changed the content, SetOutputContentAsync runs renderBody to fill
            // in the form's inner markup.
            if (!context.Output.IsContentModified)
            {
                await context.SetOutputContentAsync();
            }
            Write(context.Output);
            ScopeManager.End();
        }
    }
}
#pragma warning restore 1591
