/*
 * Renders the edit page for an HTTP outbound endpoint, with no layout. It writes the shared header
 * partial and two display templates, then literal HTML whose data-bind attributes point at
 * client-side templates. Localized labels are spliced into single-quoted strings inside those
 * attributes through Html.ForJs. The two forms, one for connection fields and one for the enabled
 * switch, go through WriteFormAsync. Each form call shares the tagHelperExecutionContext field and
 * the lazily built scope manager, so each call must finish its Begin/End pair before the next one
 * starts.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Sylenix.Mvc.Extensions;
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
    using EnterpriseText = QualaNor.Modules.Enterprise.Resources.LocalizedText;

    internal sealed class Enterprise_Views_HttpOutboundEndpoint_Edit : RazorPage<object>
    {
        /// <summary>
        /// Static and shared by both forms, since every form gets the same class="form-horizontal"
        /// attribute rendered in double quotes.
        /// </summary>
        private static readonly TagHelperAttribute FormClassAttribute =
            new TagHelperAttribute("class", new HtmlString("form-horizontal"), HtmlAttributeValueStyle.DoubleQuotes);

        private readonly TagHelperRunner tagHelperRunner = new TagHelperRunner();
        /// <summary>
        /// Holds the context of the form being rendered, from Begin until End replaces it with what
        /// End returns.
        /// </summary>
        private TagHelperExecutionContext tagHelperExecutionContext;
        private TagHelperScopeManager backingScopeManager;
        /// <summary>
        /// Both tag helper fields are replaced with fresh instances on every WriteFormAsync call,
        /// so they only describe the latest form.
        /// </summary>
        private FormTagHelper formTagHelper;
        private RenderAtEndOfFormTagHelper renderAtEndOfFormTagHelper;

        /// <summary>
        /// The [RazorInject] properties are filled by the view activator before ExecuteAsync runs,
        /// so they are usable throughout rendering.
        /// </summary>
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
        /// Built on first use so that the manager is tied to this page's own writing-scope
        /// callbacks. Later calls reuse the same instance.
        /// </summary>
        private TagHelperScopeManager TagHelperScopeManager
        {
            get
            {
                if (backingScopeManager == null)
                {
                    backingScopeManager = new TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return backingScopeManager;
            }
        }

        public override async Task ExecuteAsync()
        {
            // Setting Layout to null emits the markup as-is, without wrapping it in a layout page.
            Layout = null;

            Write(await Html.PartialAsync("~/Enterprise/Views/Shared/EnterpriseHeader.cshtml"));
            WriteLiteral("\r\n\r\n");
            // An empty expression renders the named template ("FormTemplates", then
            // "MiscTemplates") against the page's model.
            Write(Html.Display("", "FormTemplates"));
            WriteLiteral("\r\n");
            Write(Html.Display("", "MiscTemplates"));

            // The literal stops inside an open single-quoted string, so the following Write
            // supplies the displayName value and the next literal closes the quote.
            WriteLiteral("\r\n\r\n<div id=\"enterprisehttpoutboundendpointedit\" class=\"container\">\r\n    <div class=\"row\" data-bind=\"with: Endpoint\">\r\n        <div class=\"col-sm-12\" data-bind=\"if: IsLoaded\">\r\n            <div class=\"page-header\">\r\n                <div data-bind=\"template: { name: 'IsDeleted-template', data: { displayName: '");
            Write(Html.ForJs(EnterpriseText.HttpOutboundEndpoint_Edit_Endpoint));
            // The title binding shows the localized "new endpoint" text while ID is a null or
            // empty guid, and otherwise shows $data.
            WriteLiteral("' } }\"></div>\r\n\r\n                <h3>\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? '");
            Write(Html.ForJs(EnterpriseText.HttpOutboundEndpoint_Edit_NewHttpOutboundEndpoint));
            WriteLiteral("' : $data\"></span>\r\n                </h3>\r\n            </div>\r\n\r\n            <div class=\"page-container\">\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");

            // The callback only writes literals, so it returns a completed task. It runs later,
            // when WriteFormAsync asks for the form's content.
            await WriteFormAsync("946a4248780d006d385fd22d9b5db9cb6a7116cc1ec7d58d04869d9c12da72ef6470", () =>
            {
                WriteLiteral("\r\n                                <div data-bind=\"template: { name: 'formInput-template', data: { value: 'Name', displayName: '");
                Write(Html.ForJs(CoreText.HttpOutboundEndpoint_Name));
                WriteLiteral("' } }\"></div>\r\n                                <div data-bind=\"template: { name: 'formInput-template', data: { value: 'ServerUrl', displayName: '");
                Write(Html.ForJs(CoreText.HttpOutboundEndpoint_ServerUrl));
                WriteLiteral("' } }\"></div>\r\n                                <div data-bind=\"template: { name: 'formInput-template', data: { value: 'AccessToken', displayName: '");
                Write(Html.ForJs(CoreText.HttpOutboundEndpoint_AccessToken));
                WriteLiteral("' } }\"></div>\r\n                            ");
                return Task.CompletedTask;
            });

            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div data-bind=\"template: { name: 'formEditScope-template' }\"></div>\r\n\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <div class=\"row\">\r\n                            ");

            // The IsEnabled radio offers exactly two options, true and false, each with its own
            // localized caption.
            await WriteFormAsync("946a4248780d006d385fd22d9b5db9cb6a7116cc1ec7d58d04869d9c12da72ef9634", () =>
            {
                WriteLiteral("\r\n                                <div data-bind=\"template: { name: 'formRadio-template', data: { value: 'IsEnabled', displayName: '");
                Write(Html.ForJs(CoreText.Endpoint_IsEnabled));
                WriteLiteral("', options: [{ value: true, text: '");
                Write(Html.ForJs(EnterpriseText.IsEnabledOption_Enabled));
                WriteLiteral("' }, { value: false, text: '");
                Write(Html.ForJs(EnterpriseText.IsEnabledOption_Disabled));
                WriteLiteral("' }] } }\"></div>\r\n                            ");
                return Task.CompletedTask;
            });

            // The save-button template sits after both panels but inside the IsLoaded block, so it
            // appears only once the endpoint has loaded.
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n\r\n            <div data-bind=\"template: { name: 'formSaveBtn-template' }\"></div>\r\n        </div>\r\n    </div>\r\n</div>");
        }

        private async Task WriteFormAsync(string uniqueId, Func<Task> childContent)
        {
            // Begin opens a new writing scope for a <form> element with a start and end tag. The
            // uniqueId identifies this particular form element.
            tagHelperExecutionContext = TagHelperScopeManager.Begin("form", TagMode.StartTagAndEndTag, uniqueId, childContent);

            formTagHelper = CreateTagHelper<FormTagHelper>();
            tagHelperExecutionContext.Add(formTagHelper);
            renderAtEndOfFormTagHelper = CreateTagHelper<RenderAtEndOfFormTagHelper>();
            tagHelperExecutionContext.Add(renderAtEndOfFormTagHelper);
            tagHelperExecutionContext.AddHtmlAttribute(FormClassAttribute);

            // The tag helpers run in the order they were added: the form helper first, then the
            // end-of-form helper.
            await tagHelperRunner.RunAsync(tagHelperExecutionContext);
            // If no helper replaced the content, SetOutputContentAsync runs childContent to
            // produce the inner markup.
            if (!tagHelperExecutionContext.Output.IsContentModified)
            {
                await tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(tagHelperExecutionContext.Output);
            // End closes this form's scope so that the next form begins from a balanced scope.
            tagHelperExecutionContext = TagHelperScopeManager.End();
        }
    }
}
