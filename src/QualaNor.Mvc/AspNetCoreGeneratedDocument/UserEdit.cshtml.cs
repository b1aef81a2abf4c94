/*
 * Renders the user edit page as bare HTML with no layout. It first writes two shared display
 * templates, then a script block that turns several server enums and the current user's
 * permissions into JavaScript variables, then a hidden text/html block for a confirmation popup.
 * After that come Knockout-bound panels for personal details, employee details, dose limits and
 * web portal details. The server decides only which markup is sent, through capability checks,
 * module names and the authentication mode, and fills in localized labels; all data binding
 * happens in the browser. Every script and form tag goes through the same tag-helper sequence on
 * one shared scope manager, so each Begin must stay paired with its End.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Mvc.Localization;
    using global::Microsoft.Extensions.Options;
#nullable restore
#line (1,2)-(1,46) "/Views/User/Edit.cshtml"
using  QualaNor.Authentication;

#line default
#line hidden
#nullable disable
    using global::Sylenix;
#nullable restore
#line (2,2)-(2,39) "/Views/User/Edit.cshtml"
using Sylenix.Mvc;

#line default
#line hidden
#nullable disable
#nullable restore
#line (3,2)-(3,45) "/Views/User/Edit.cshtml"
using Sylenix.Mvc.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line (4,2)-(4,52) "/Views/User/Edit.cshtml"
using  QualaNor.Core;

#line default
#line hidden
#nullable disable
#nullable restore
#line (5,2)-(5,47) "/Views/User/Edit.cshtml"
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Enums;

#line default
#line hidden
#nullable disable
#nullable restore
#line (6,2)-(6,54) "/Views/User/Edit.cshtml"
using QualaNor.Core.DbModels;

#line default
#line hidden
#nullable disable
#nullable restore
#line (7,2)-(7,44) "/Views/User/Edit.cshtml"
using QualaNor.Core.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (8,2)-(8,41) "/Views/User/Edit.cshtml"
using QualaNor.Modules;

#line default
#line hidden
#nullable disable
#nullable restore
#line (9,2)-(9,77) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.ClassifiedWorkers;

#line default
#line hidden
#nullable disable
#nullable restore
#line (10,2)-(10,74) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.DcsCompatibility;

#line default
#line hidden
#nullable disable
#nullable restore
#line (11,2)-(11,61) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.Enterprise.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (12,2)-(12,70) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.IssueReturn.Enterprise;

#line default
#line hidden
#nullable disable
#nullable restore
#line (13,2)-(13,89) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.IssueReturn.Enterprise.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (14,2)-(14,64) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.IssueReturn.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (15,2)-(15,60) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.SyncQueueing;

#line default
#line hidden
#nullable disable
#nullable restore
#line (16,2)-(16,58) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.TldDose;

#line default
#line hidden
#nullable disable
#nullable restore
#line (17,2)-(17,82) "/Views/User/Edit.cshtml"
using  QualaNor.Modules.TldDose.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (18,2)-(18,42) "/Views/User/Edit.cshtml"
using  QualaNor.Mvc;

#line default
#line hidden
#nullable disable
#nullable restore
#line (19,2)-(19,47) "/Views/User/Edit.cshtml"
using  QualaNor.Mvc.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line (20,2)-(20,50) "/Views/User/Edit.cshtml"
using  QualaNor.Mvc.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (21,2)-(21,49) "/Views/User/Edit.cshtml"
using  QualaNor.Mvc.Security;

#line default
#line hidden
#nullable disable
#nullable restore
#line (22,2)-(22,59) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (23,2)-(23,58) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (24,2)-(24,68) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (25,2)-(25,63) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (26,2)-(26,60) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (27,2)-(27,60) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (28,2)-(28,47) "/Views/User/Edit.cshtml"

#line default
#line hidden
#nullable disable
    // Records the SHA-256 checksum of Edit.cshtml so the Razor hosting layer can compare it with
    // the current view file when it checks for changes. The hash is matched as an opaque value and
    // is not meant to be edited by hand.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf5", @"/Views/User/Edit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"bb0f26eb408aac389ab76239eb30aefc6c97063001a2322fbe4b4c15ffa5ae9e", @"/Views/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/User/Edit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_User_Edit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        /// <summary>
        /// Bound type attribute for the first script tag. It is static and readonly because
        /// tag-helper attributes are immutable, so every render of every instance shares this one
        /// object instead of allocating a new one.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "text/javascript", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A script element with this type is not executed by browsers. Its body stays in the page
        /// as inert markup that Knockout can read by the element's id and use as a template.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "text/html", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The value is wrapped in HtmlString so the id is written exactly as given and is not
        /// HTML-encoded a second time when the attribute is output.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new global::Microsoft.AspNetCore.Html.HtmlString("ConfirmClearDoseLimitsPopup-template"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The same form-horizontal class attribute is attached to each of the five form elements
        /// in the page, because nothing in it varies between forms.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("form-horizontal"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Holds the context of the tag currently being processed. Each Begin replaces it with a
        /// new child context and each End restores the parent. The first Begin assigns it before it
        /// is ever read, which is why the null-forgiving initializer is enough.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext = null!;
        /// <summary>
        /// One runner serves the whole page. For any context passed to it, it initializes and then
        /// processes every tag helper that was added to that context, in the order they were added.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer = null!;
        /// <summary>
        /// Backing field for the scope manager. It stays null until the first tag needs it, so a
        /// render that reached no tag would never create the manager.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            // Builds the manager on first access and passes it StartTagHelperWritingScope and
            // EndTagHelperWritingScope. When a tag's child content runs, it is written into a
            // buffer, and the buffer becomes the tag's content instead of going straight into the
            // page output.
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                // Returns the same manager on every access within this page instance. Nested Begin
                // and End calls therefore work on one stack of contexts; a fresh manager would
                // lose the parent context of a nested tag.
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Shared by both script tags. Each tag creates a new helper through CreateTagHelper and
        /// overwrites this field, so the field only ever refers to the helper of the most recent
        /// script tag.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper;
        /// <summary>
        /// Overwritten for each of the five form tags. The helper for a form is created only after
        /// that form's child content lambda has been defined, and only just before the form runs.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        /// <summary>
        /// Created next to every FormTagHelper and added to the same context. It appends to the end
        /// of each form whatever content was collected in the form context while the form's body
        /// rendered.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page from top to bottom into the page output. The order of the WriteLiteral
        /// and Write calls is exactly the order of the resulting HTML, so moving a call moves that
        /// markup.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (31,3)-(31,13) "/Views/User/Edit.cshtml"
  
    // With no layout, nothing wraps this output: the response starts with the display templates
    // written just below and ends with the closing div of the edit container.
    Layout = null;

#line default
#line hidden
#nullable disable

            WriteLiteral("\r\n");
#nullable restore
#line (35,2)-(35,75) "/Views/User/Edit.cshtml"
// Html.Display with an empty expression and a template name renders the FormTemplates display
// template against this view's own view data. The result is placed ahead of the script blocks in
// the output.
Write(Html.Display("", "FormTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line (36,2)-(36,74) "/Views/User/Edit.cshtml"
// Same call for the MiscTemplates display template. Its output follows FormTemplates directly,
// separated only by a line break.
Write(Html.Display("", "MiscTemplates"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n");
            WriteLiteral("\r\n");
            // Begin pushes a new context for the first script element. The third argument is a
            // per-tag unique id. The lambda is the element's body, and it does not run here: it
            // runs later, inside SetOutputContentAsync, once the tag helpers have processed the
            // tag.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf56559", async() => {
                // Each enum below becomes a JavaScript array declared empty and then filled by one
                // push statement per member. All the push statements of an enum are written one
                // after another on a single line.
                WriteLiteral("\r\n\r\n    var genderOptions = [];\r\n");
                // Enum.GetValues yields every member of Gender, and each one produces an entry in
                // the form { value: n, text: '...' }. For example, a member with value 2 and
                // display text X produces genderOptions.push({ value: 2, text: 'X' });.
                foreach (var gender in Enum.GetValues(typeof(Gender)))
                {
                    WriteLiteral("genderOptions.push({ value: ");
                    Write((int)gender);
                    WriteLiteral(", text: \'");
                    // Html.Raw stops Write from HTML-encoding the display text. Inside a script
                    // element entities are not decoded, so encoded text would show, for example,
                    // &amp; instead of &.
                    Write(Html.Raw(((Gender)gender).ToDisplayString()));
                    WriteLiteral("\' });");
                }
                WriteLiteral("\r\n    var legalDoseAccountingOptions = [];\r\n");
                // Same pattern for LegalDoseAccounting. The loop variable is called gender but
                // holds LegalDoseAccounting members, and these entries also use the value key
                // because the legal dose accounting radio list further down is fed from this
                // array.
                foreach (var gender in Enum.GetValues(typeof(LegalDoseAccounting)))
                {
                    WriteLiteral("legalDoseAccountingOptions.push({ value: ");
                    Write((int)gender);
                    WriteLiteral(", text: \'");
                    Write(Html.Raw(((LegalDoseAccounting)gender).ToDisplayString()));
                    WriteLiteral("\' });");
                }
                WriteLiteral("\r\n    var userNotificationOptions = [];\r\n");
                // Notification entries use the key id rather than value. This matches the
                // select2EnumOptions data passed for NotificationOption, whereas the gender and
                // legal dose arrays feed formRadio-template options, which use value.
                foreach (var option in Enum.GetValues(typeof(UserNotificationOption)))
                {
                    WriteLiteral("userNotificationOptions.push({ id: ");
                    Write((int)option);
                    WriteLiteral(", text: \'");
                    Write(Html.Raw(((UserNotificationOption)option).ToDisplayString()));
                    WriteLiteral("\' });");
                }
                WriteLiteral("\r\n    var workerTypeOptions = [];\r\n");
                // Worker type entries also use id, but the number is written inside quotes. A
                // member with value 1 therefore becomes the JavaScript string '1' rather than the
                // number 1.
                foreach (var option in Enum.GetValues(typeof(WorkerType)))
                {
                    // Only the opening quote of the id is in this literal; the closing quote and
                    // the start of the text key come two calls later, after the number has been
                    // written.
                    WriteLiteral("workerTypeOptions.push({id: \'");
                    Write((int)option);
                    WriteLiteral("\', text: \'");
                    Write(Html.Raw(((WorkerType)option).ToDisplayString()));
                    WriteLiteral("\' });");
                }
                WriteLiteral("\r\n    var userTitleOptions = [];\r\n");
                foreach (var option in Enum.GetValues(typeof(UserTitle)))
                {
                    // The display text is read once into a local so it can be replaced before it
                    // is written.
                    var displayText = ((UserTitle)option).ToDisplayString();
                    // A member whose display text is null or empty would otherwise give an entry
                    // with no visible label in the select. For example, text '' becomes text: '-'.
                    if (string.IsNullOrEmpty(displayText))
                    {
                        displayText = "-";
                    }
                    // Title ids are quoted like worker type ids, so a title member with value 3
                    // appears as id: '3'.
                    WriteLiteral("userTitleOptions.push({id: \'");
                    Write((int)option);
                    WriteLiteral("\', text: \'");
                    Write(Html.Raw(displayText));
                    WriteLiteral("\' });");
                }
                WriteLiteral("\r\n    var nrrwStatusOptions = [];\r\n");
                // Same empty-text fallback as for UserTitle, applied to NrrwStatus; this array
                // feeds the NRRW status select in the employee panel.
                foreach (var option in Enum.GetValues(typeof(NrrwStatus)))
                {
                    // Replaced with "-" below when empty, so the select never shows a blank
                    // option.
                    var displayText = ((NrrwStatus)option).ToDisplayString();
                    if (string.IsNullOrEmpty(displayText))
                    {
                        displayText = "-";
                    }
                    WriteLiteral("nrrwStatusOptions.push({id: \'");
                    Write((int)option);
                    WriteLiteral("\', text: \'");
                    Write(Html.Raw(displayText));
                    WriteLiteral("\' });");
                }
                // JavaScript Boolean turns the 1 or 0 written next into true or false, so the page
                // always gets a real boolean rather than a number.
                WriteLiteral("\r\n    var canEditSensitiveData = Boolean(");
#nullable restore
#line (104,39)-(104,191) "/Views/User/Edit.cshtml"
// Writes 1 when the user does NOT have CanEditSensitiveUserDataCapability and 0 when they do.
// Further down, this variable is passed as readonly to Gender, DoB and SecondaryId. So a user
// without the capability sees those fields read-only, and a user with it can edit them.
Write(!capabilityAuthorizationHandler.HasCapability("CanEditSensitiveUserDataCapability") ? 1 : 0);

#line default
#line hidden
#nullable disable
                // The literal ends the previous statement and opens canAssignRoles; the line break
                // here is a lone \n rather than \r\n.
                WriteLiteral(");\n    var canAssignRoles = Boolean(");
#nullable restore
#line (105,34)-(105,140) "/Views/User/Edit.cshtml"
// Any result other than false from CanAssignRoles for the injected auth context writes 1. The
// resulting boolean drives the enable binding of the role select in the personal details form, so
// when it is false the role cannot be changed.
Write(QualaNor.Mvc.Authorization.UserRoleAssignmentAuthorization.CanAssignRoles(authContext) != false ? 1 : 0);

#line default
#line hidden
#nullable disable
                // inputFieldsCss is one shared object passed as css to almost every field
                // template, so changing its column classes changes the layout of all of them.
                // isDcsCompatibilityEnabled is a plain variable computed once when the script
                // runs, so bindings that read it do not react to later changes in module state.
                WriteLiteral(");\n    var inputFieldsCss = { labelcss: \'col-sm-2\', inputcss: \'col-sm-4\', formgroup: false };\n    var isDcsCompatibilityEnabled = QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'DcsCompatibility\');\r\n");
            }
            );
            // The helper is created only after the body lambda has been defined. Adding it to the
            // context is what makes the runner process this tag.
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper);
            // The same type attribute is both assigned to the helper's Type property and recorded
            // on the context as a bound attribute, so the helper and the context agree on its
            // value.
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.Type = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs initialization and then processing for every helper added to this context. The
            // body lambda has still not run at this point.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // If no helper replaced the content, SetOutputContentAsync runs the body lambda and
            // captures what it writes. Only now do the enum loops and capability checks of the
            // script body run; without this step the script would be empty.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the finished element. End then restores the parent context, and it must match
            // the Begin above, or the next tag would be attached to the wrong scope.
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n\r\n");
            // Second script element. It is given type text/html and a fixed id further down, so
            // its body is kept as a template for the confirmation popup and is never executed.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf515578", async() => {
                WriteLiteral("\r\n    <p data-bind=\"text: \'");
#nullable restore
#line (111,32)-(111,148) "/Views/User/Edit.cshtml"
// SecurityElement.Escape replaces &, <, >, " and ' with XML entities before Write HTML-encodes the
// result. This keeps any apostrophe in the localized message from closing the single-quoted string
// inside the data-bind attribute.
Write(System.Security.SecurityElement.Escape(QualaNor.Modules.ClassifiedWorkers.Resources.LocalizedText.ConfirmEditIsClassifiedPopup_Message));

#line default
#line hidden
#nullable disable
                WriteLiteral("\'\"></p>\r\n");
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper);
            // The type comes from the text/html attribute, so this element is treated as inert
            // markup rather than run.
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.Type = (string)__tagHelperAttribute_1.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
            // The id is added as a plain HTML attribute, not one bound to the helper, so it is
            // copied to the output unchanged. The popup code finds the template by this id.
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_2);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // with: User makes the user object the binding context for everything inside, and if:
            // IsLoaded keeps the form out of the page until the user has loaded. That is why later
            // bindings name fields such as FirstName directly and reach the page object through
            // $parent.
            WriteLiteral(@"

<div id=""useredit"" class=""container"">
    <div class=""row"" data-bind=""with: User"">
        <div class=""col-sm-12"" data-bind=""if: IsLoaded"">
            <div class=""page-header"">
                <div data-bind=""template: { name: 'IsDeleted-template', data: { displayName: '");
#nullable restore
#line (122,98)-(122,137) "/Views/User/Edit.cshtml"
// Same escaping as for the popup message, because the display name sits inside a single-quoted
// JavaScript string in the data-bind attribute.
Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.User_Edit_User));

#line default
#line hidden
#nullable disable
            // The title binding receives a fixed localized title while the user's ID is null or an
            // empty guid, and the user object itself once it has an ID.
            WriteLiteral("' } }\"></div>\r\n\r\n                <h3>\r\n                    <span data-bind=\"title: guid.isNullOrEmpty($data.ID()) ? \'");
#nullable restore
#line (125,79)-(125,115) "/Views/User/Edit.cshtml"
// This is the fixed title used for a user whose ID is still empty.
Write(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Title);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' : $data""></span>
                </h3>
            </div>

            <div class=""page-container"">
                <div class=""panel panel-primary"">
                    <div class=""panel-body"">
                        <h4>");
#nullable restore
#line (131,30)-(131,87) "/Views/User/Edit.cshtml"
// The panel heading is plain element text, not part of a JavaScript string, so the HTML encoding
// done by Write is enough here.
Write(QualaNor.Mvc.Resources.LocalizedText.User_Panel_PersonalDetails_Title);

#line default
#line hidden
#nullable disable
            WriteLiteral("</h4>\r\n                        <div class=\"row\">\r\n                            ");
            // First form: personal details. Its body lambda holds the two server-side capability
            // checks, which therefore run only when this form's content is produced in
            // SetOutputContentAsync.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf518834", async() => {
                // input-required: true marks first name as always required, whatever modules are
                // enabled.
                WriteLiteral(@"
                                <div class=""form-group"">
                                    <div data-bind=""css: { 'input-required': true }"">
                                        <div data-bind=""template: { name: 'formInput-template', data: { value: 'FirstName', displayName: '");
#nullable restore
#line (134,180)-(134,229) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_FirstName));

#line default
#line hidden
#nullable disable
                // Middle name has no input-required wrapper, so it is the only optional name field
                // in this block.
                WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                    </div>
                                    <div>
                                        <div data-bind=""template: { name: 'formInput-template', data: { value: 'MiddleName', displayName: '");
#nullable restore
#line (137,182)-(137,232) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_MiddleName));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                    </div>
                                </div>

                                <div class=""form-group"">
                                    <div data-bind=""css: { 'input-required': true }"">
                                        <div data-bind=""template: { name: 'formInput-template', data: { value: 'LastName', displayName: '");
#nullable restore
#line (144,180)-(144,228) "/Views/User/Edit.cshtml"
// Last name is always required, the same as first name.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_LastName));

#line default
#line hidden
#nullable disable
                // Initials are marked required only when the DCS compatibility module is enabled;
                // otherwise the field is optional.
                WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                    </div>
                                    <div data-bind=""css: { 'input-required': isDcsCompatibilityEnabled }"">
                                        <div data-bind=""template: { name: 'formInput-template', data: { value: 'Initials', displayName: '");
#nullable restore
#line (147,184)-(147,231) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Initials));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                    </div>
                                </div>

                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (150,95)-(150,146) "/Views/User/Edit.cshtml"
// The server writes the module's own name into the JavaScript call, so the client-side
// IsModuleEnabled check uses the same name the module reports about itself. A new module instance
// is created for each such write.
Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                // The title select is rendered only when DCS compatibility is enabled, and in that
                // case it is also marked required.
                WriteLiteral("\') -->\r\n                                <div class=\"form-group\">\r\n                                    <div data-bind=\"css: { \'input-required\': isDcsCompatibilityEnabled }\">\r\n                                        <div data-bind=\"template: { name: \'formSelect2Enum-template\', data: { value: \'Title\', displayName: \'");
#nullable restore
#line (153,193)-(153,238) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Title));

#line default
#line hidden
#nullable disable
                // The title select reads its choices from userTitleOptions, where an empty display
                // text has already been replaced with "-".
                WriteLiteral("\', select2EnumOptions: { data: userTitleOptions }, css: inputFieldsCss } }\"></div>\r\n                                    </div>\r\n                                </div>\r\n                                <!-- /ko -->\r\n\r\n                                <div class=\"form-group\" data-bind=\"css: { \'input-required\': true }\">\r\n                                    <fieldset>\r\n                                        <label class=\"col-sm-2 control-label\">");
#nullable restore
#line (159,80)-(159,123) "/Views/User/Edit.cshtml"
// The label text is written inside the label element, not inside a JavaScript string, so it is not
// passed through SecurityElement.Escape.
Write(QualaNor.Core.Resources.LocalizedText.User_Role);

#line default
#line hidden
#nullable disable
                // The role is chosen through a select2 that calls /Roles/GetOption to show the
                // current role and /Roles/GetOptions to search, ordered by Name. With allowClear
                // false, a role cannot be cleared once set. The role's description shows below the
                // select through with: Role.
                WriteLiteral("</label>\r\n                                        <div class=\"col-sm-4\">\r\n                                            <input type=\"hidden\" class=\"select2\"\n                                                    data-bind=\"enable: canAssignRoles, value: RoleId, select2Query: { initUrl: \'/Roles/GetOption\', queryUrl: \'/Roles/GetOptions\', orderBy: \'Name\', options: { allowClear: false, placeholder: \'-\' }, css: inputFieldsCss }\" />\n                                        </div>\r\n                                    </fieldset>\r\n                                    \r\n                                    <!-- ko with: Role -->\r\n                                    <p class=\"help-block col-sm-offset-2 col-sm-4\" data-bind=\"text: Description\"></p>\r\n                                    <!-- /ko -->\r\n                                </div>\r\n\r\n");
#nullable restore
#line (169,38)-(169,175) "/Views/User/Edit.cshtml"
                                 // Server-side gate: without CanViewSensitiveUserDataCapability,
                                 // the Gender and DoB markup is not sent at all. The readonly flag
                                 // from canEditSensitiveData applies only to users who pass this
                                 // check.
                                 if (capabilityAuthorizationHandler.HasCapability("CanViewSensitiveUserDataCapability"))
                                {

#line default
#line hidden
#nullable disable
                // Gender and DoB are marked required only when DCS compatibility is enabled.
                WriteLiteral(@"                                    <div class=""form-group"">
                                        <div data-bind=""css: { 'input-required': isDcsCompatibilityEnabled }"">
                                            <div data-bind=""template: { name: 'formRadio-template', data: { value: 'Gender', displayName: '");
#nullable restore
#line (172,179)-(172,217) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Gender));

#line default
#line hidden
#nullable disable
                // Gender offers every Gender member through genderOptions. allowClear true lets a
                // set gender be cleared, and readonly follows canEditSensitiveData.
                WriteLiteral("\', options: genderOptions, allowClear: true , readonly: canEditSensitiveData, css: inputFieldsCss } }\"></div>\r\n                                        </div>\r\n                                        <div data-bind=\"css: { \'input-required\': isDcsCompatibilityEnabled }\">\r\n                                            <div data-bind=\"template: { name: \'formDatePicker-template\', data: { value: \'DoB\', displayName: \'");
#nullable restore
#line (175,180)-(175,216) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_DoB));

#line default
#line hidden
#nullable disable
                // DoB shares the same readonly flag, so a user without the edit capability can see
                // the date of birth but not change it.
                WriteLiteral("\', readonly: canEditSensitiveData, css: inputFieldsCss } }\"></div>\r\n                                        </div>\r\n                                    </div>\r\n");
#nullable restore
#line (177,38)-(177,44) "/Views/User/Edit.cshtml"
                                }

#line default
#line hidden
#nullable disable

                WriteLiteral("\r\n                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (178,96)-(178,133) "/Views/User/Edit.cshtml"
// The group shows when Enterprise is enabled, or when the whole three-part condition for a PIN
// holds.
Write(new QualaNor.Modules.Enterprise.EnterpriseModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                // In JavaScript && binds tighter than ||. With Enterprise off, a new user with PIN
                // entry and IssueReturn enabled still shows the group; an existing user with
                // Enterprise off does not.
                WriteLiteral(@"')
                         || $parent.IsNewUser()
                            && qualanor.global.displaysettings.IsPinEntryEnabled
                            && QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (181,85)-(181,123) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.IssueReturn.IssueReturnModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"')-->
                            <div class=""form-group"">
                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (183,93)-(183,130) "/Views/User/Edit.cshtml"
// Inside the group, the secondary ID part needs Enterprise on its own, separate from the PIN part
// below.
Write(new QualaNor.Modules.Enterprise.EnterpriseModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("') -->\r\n");
#nullable restore
#line (184,38)-(184,175) "/Views/User/Edit.cshtml"
                                     // Second server-side gate on the same capability. Without it
                                     // the SecondaryId markup is left out even when Enterprise is
                                     // enabled.
                                     if (capabilityAuthorizationHandler.HasCapability("CanViewSensitiveUserDataCapability"))
                                    {

#line default
#line hidden
#nullable disable
                WriteLiteral(@"                                    <div data-bind=""css: { 'input-required': isDcsCompatibilityEnabled }"">
                                        <div data-bind=""template: { name: 'formInput-template', data: { value: 'SecondaryId', displayName: '");
#nullable restore
#line (186,183)-(186,225) "/Views/User/Edit.cshtml"
// Secondary ID is required only under DCS compatibility and read-only whenever
// canEditSensitiveData is true.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_SecondaryId));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', readonly: canEditSensitiveData, css: inputFieldsCss } }\"></div>\r\n                                    </div>\r\n");
#nullable restore
#line (188,42)-(188,48) "/Views/User/Edit.cshtml"
                                    }

#line default
#line hidden
#nullable disable

                // The PIN block repeats the second half of the outer condition, so it appears only
                // for new users when PIN entry and IssueReturn are both enabled.
                WriteLiteral(@"                                <!-- /ko -->
                                <!-- ko if: $parent.IsNewUser()
                                   && qualanor.global.displaysettings.IsPinEntryEnabled
                                   && QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (192,90)-(192,128) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.IssueReturn.IssueReturnModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"')-->
                                    <label class=""col-sm-2 control-label"" for=""inputPin""> ");
#nullable restore
#line (193,93)-(193,134) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Field_SetPIN));

#line default
#line hidden
#nullable disable
                // The oninput handler removes every non-digit on each input, so typing 12a3 leaves
                // 123. The value is bound to $parent.Pin, which lives on the parent context rather
                // than on the user object. type password and autocomplete new-password keep the
                // PIN hidden and out of saved credentials.
                WriteLiteral("</label>\r\n                                    <div class=\"col-sm-4\">\r\n                                        <input type=\"password\" id=\"inputPin\" class=\"form-control\" autocomplete=\"new-password\" inputmode=\"numeric\" pattern=\"\\d*\" oninput=\"this.value = this.value.replace(/[^0-9]/g, \'\');\" data-bind=\"value: $parent.Pin, attr: { placeholder: \'");
#nullable restore
#line (195,261)-(195,300) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Field_SetPIN));

#line default
#line hidden
#nullable disable
                // The same escaped label text is reused as the placeholder of the PIN input.
                WriteLiteral(@"', css: inputFieldsCss }"">
                                    </div>
                                <!-- /ko -->
                                </div>
                                <!-- /ko -->    

                                <div class=""form-group"">
                                    <div data-bind=""template: { name: 'formRadio-template', data: { value: 'IsEnabled', displayName: '");
#nullable restore
#line (201,180)-(201,228) "/Views/User/Edit.cshtml"
// Enabled and disabled are shown as a two-option radio list whose values are the booleans true and
// false.
Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Field_EnabledDisabled));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', options: [{ value: true, text: \'");
#nullable restore
#line (201,283)-(201,333) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Option_Enabled);

#line default
#line hidden
#nullable disable
                WriteLiteral("\' }, { value: false, text: \'");
#nullable restore
#line (201,346)-(201,397) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Option_Disabled);

#line default
#line hidden
#nullable disable
                // User number shares the form group with the enabled radio list and has no
                // required marker.
                WriteLiteral("\' }], css: inputFieldsCss } }\"></div>\r\n                                    <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'UserNumber\', displayName: \'");
#nullable restore
#line (202,177)-(202,223) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_UserNumber));

#line default
#line hidden
#nullable disable
                // This help block is visible only while IsEnabled() is false, so it appears as
                // soon as the user is switched to disabled.
                WriteLiteral("\', css: inputFieldsCss } }\"></div>\r\n                                </div>\r\n\r\n                                <div class=\"form-group\" data-bind=\"visible: !$data.IsEnabled()\">\r\n                                    <div class=\"col-sm-offset-2 col-sm-4\">\r\n                                        <p class=\"help-block\">");
#nullable restore
#line (206,64)-(206,119) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Edit_DisabledUserMessage);

#line default
#line hidden
#nullable disable
                // A period is added after the localized disabled-user message here, not in the
                // resource string.
                WriteLiteral(@".</p>
                                    </div>
                                </div>

                                <div class=""form-group"">
                                    <label class=""col-sm-2 control-label"" for=""inputTags"" data-bind=""html: '");
#nullable restore
#line (211,110)-(211,146) "/Views/User/Edit.cshtml"
// The label uses an html binding, so the escaped text goes through the browser's HTML parsing
// before it is shown.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Tags));

#line default
#line hidden
#nullable disable
                // Tags use a multiple-value select2 whose suggestions are the Value() of each
                // entry in TagOptions. The selection is bound to TagValues.
                WriteLiteral(@"'""></label>
                                    <div class=""col-sm-9"">
                                        <input type=""hidden"" class=""select2"" id=""inputTags""
                                               data-bind=""value: TagValues, select2Query: { options: { tags: $data.TagOptions.select(function(u) { return u.Value(); })(), multiple: true } }, attr: { placeholder: '");
#nullable restore
#line (214,210)-(214,245) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.Tags));

#line default
#line hidden
#nullable disable
                // The literal closes the tags group and the body of the personal details form.
                WriteLiteral("\' }, css: inputFieldsCss\" />\r\n                                    </div>\r\n                                </div>\r\n                            ");
            }
            );
            // Both form helpers are created and added only after the body lambda is defined, and
            // both run together in one RunAsync call.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            // Added as a plain attribute, so the form-horizontal class is copied to the form's
            // output.
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
            // Runs both form helpers; the form's body has not been rendered yet at this point.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // The personal details body, including the two capability checks, runs here only if no
            // helper has already supplied content.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // Returns to the top-level context so the next form starts from the same level as this
            // one.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The edit-scope template gets the whole user as viewModel and its own fixed column
            // classes, instead of the shared inputFieldsCss object.
            WriteLiteral(@"
                        </div>
                    </div>
                </div>

                <div data-bind=""template: { name: 'formEditScope-withCss-template', data: { viewModel: $data, css: { labelcss: 'col-sm-2', inputcss: 'col-sm-4' } } }""></div>

                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (221,78)-(221,126) "/Views/User/Edit.cshtml"
// The employee panel appears when ClassifiedWorkers or DCS compatibility is enabled, or when the
// page reports companies or departments as visible.
Write(new QualaNor.Modules.ClassifiedWorkers.ClassifiedWorkersModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\')\r\n             || QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (222,68)-(222,116) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\')\r\n             || $parent.IsCompaniesVisible()\r\n             || $parent.IsDepartmentsVisible()-->\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <h4>");
#nullable restore
#line (226,30)-(226,87) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Panel_EmployeeDetails_Title);

#line default
#line hidden
#nullable disable
                WriteLiteral("</h4>\r\n                        <div class=\"row\">\r\n                            ");
                // Second form: employee details. It is processed with the same Begin, run and End
                // sequence as the first form.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf537401", async() => {
                    WriteLiteral("\r\n                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (228,102)-(228,150) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.ClassifiedWorkers.ClassifiedWorkersModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    WriteLiteral("\') \r\n                              || QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (229,92)-(229,140) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    // This form group is rendered only when ClassifiedWorkers or DCS compatibility
                    // is enabled.
                    WriteLiteral(@"') -->
                                <div class=""form-group"">
                                    <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (231,96)-(231,144) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.ClassifiedWorkers.ClassifiedWorkersModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    // Worker type is offered only under ClassifiedWorkers, and its choices come
                    // from workerTypeOptions with quoted ids.
                    WriteLiteral("') -->\r\n                                    <div data-bind=\"template: { name: \'formSelect2Enum-template\', data: { value: \'WorkerType\', displayName: \'");
#nullable restore
#line (232,196)-(232,243) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_WorkerType));

#line default
#line hidden
#nullable disable
                    WriteLiteral("\', select2EnumOptions: { data: workerTypeOptions }, css: inputFieldsCss } }\"></div>\r\n                                    <!-- /ko -->\r\n                                    <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (234,99)-(234,147) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    // The start date is marked required whenever it is shown, because it is shown
                    // only when DCS compatibility is enabled, and that same flag drives
                    // input-required.
                    WriteLiteral("\') -->\r\n                                    <div data-bind=\"css: { \'input-required\': isDcsCompatibilityEnabled }\">\r\n                                        <div data-bind=\"template: { name: \'formDatePicker-template\', data: { value: \'StartDate\', displayName: \'");
#nullable restore
#line (236,187)-(236,234) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_StartDate));

#line default
#line hidden
#nullable disable
                    // With DCS compatibility on, company shows only for contractors and department
                    // only for employees; with it off, both follow only IsCompaniesVisible and
                    // IsDepartmentsVisible. For example, with DCS on and WorkerType equal to
                    // Employee, only the department select is visible.
                    WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                    </div>
                                    <!-- /ko -->
                                </div>
                                <!-- /ko -->

                                <div class=""form-group"">
                                    <div data-bind=""visible: ($parent.IsCompaniesVisible() && (isDcsCompatibilityEnabled ? ($data.WorkerType() == QualaNor.Enums.WorkerType.Contractor) : true)), css: { 'input-required': isDcsCompatibilityEnabled }"">
                                        <label for=""inputCompany"" class=""col-sm-2 control-label"">");
#nullable restore
#line (243,100)-(243,140) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Company));

#line default
#line hidden
#nullable disable
                    // Company select: /Companies/GetOption shows the current company,
                    // /Companies/GetOptions searches, and allowClear true lets the company be
                    // removed.
                    WriteLiteral(@"</label>
                                        <div class=""col-sm-4"">
                                            <input type=""hidden"" class=""select2"" id=""inputCompany""
                                                   data-bind=""value: CompanyId, select2Query: { initUrl: '/Companies/GetOption', queryUrl: '/Companies/GetOptions', orderBy: 'Name', options: { allowClear: true, placeholder: '-' } }, css: inputFieldsCss"" />
                                        </div>
                                    </div>

                                    <div data-bind=""visible: ($parent.IsDepartmentsVisible() && (isDcsCompatibilityEnabled ? ($data.WorkerType() == QualaNor.Enums.WorkerType.Employee) : true)), css: { 'input-required': isDcsCompatibilityEnabled }"">
                                        <label for=""inputDepartment"" class=""col-sm-2 control-label"">");
#nullable restore
#line (250,104)-(250,146) "/Views/User/Edit.cshtml"
// Department uses the same label escaping as company, and its select is bound to DepartmentId.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Department));

#line default
#line hidden
#nullable disable
                    // The department select follows the same pattern through the /Departments
                    // endpoints. It is followed by the end date, which appears only under DCS
                    // compatibility.
                    WriteLiteral("</label>\r\n                                        <div class=\"col-sm-4\">\r\n                                            <input type=\"hidden\" class=\"select2\" id=\"inputDepartment\"\r\n                                                   data-bind=\"value: DepartmentId, select2Query: { initUrl: \'/Departments/GetOption\', queryUrl: \'/Departments/GetOptions\', orderBy: \'Name\', options: { allowClear: true, placeholder: \'-\' } }, css: inputFieldsCss\" />\r\n                                        </div>\r\n                                    </div>\r\n                                    <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (254,95)-(254,143) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    WriteLiteral("\') -->\r\n                                    <div data-bind=\"template: { name: \'formDatePicker-template\', data: { value: \'EndDate\', displayName: \'");
#nullable restore
#line (255,188)-(255,232) "/Views/User/Edit.cshtml"
// The end date is written with the same escaped label pattern as the start date but has no
// required marker.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_EndDate));

#line default
#line hidden
#nullable disable
                    WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                    <!-- /ko -->
                                </div>

                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (259,92)-(259,140) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.ClassifiedWorkers.ClassifiedWorkersModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    // DateClassified becomes required as soon as DateDeclassified has a value, so
                    // declassifying a user means giving a classification date too. useCurrent
                    // false is passed to the date picker of both dates.
                    WriteLiteral(@"') -->
                                <div class=""form-group"" data-bind=""css: { 'input-required': $data.DateDeclassified() }"">
                                    <div data-bind=""template: { name: 'formDatePicker-template', data: { value: 'DateClassified', displayName: '");
#nullable restore
#line (261,196)-(261,240) "/Views/User/Edit.cshtml"
// This classification date is the field whose required state depends on the declassification date
// below.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_DateClassified));

#line default
#line hidden
#nullable disable
                    WriteLiteral(@"', css: inputFieldsCss, datepickerOptions: { useCurrent: false } } }""></div>
                                </div>

                                <div class=""form-group"">
                                    <div data-bind=""template: { name: 'formDatePicker-template', data: { value: 'DateDeclassified', displayName: '");
#nullable restore
#line (265,195)-(265,242) "/Views/User/Edit.cshtml"
// The declassification date has no required marker of its own; filling it only makes
// DateClassified required.
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_DateDeclassified));

#line default
#line hidden
#nullable disable
                    WriteLiteral(@"', css: inputFieldsCss, datepickerOptions: { useCurrent: false } } }""></div>
                                </div>
                                <!-- /ko -->
                                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (267,95)-(267,143) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                    // Under DCS compatibility the panel adds an occupational category select and
                    // an NRRW status select.
                    WriteLiteral(@"') -->
                                <div class=""form-group"">
                                    <label class=""col-sm-2 control-label"" data-bind=""html: '");
#nullable restore
#line (269,95)-(269,144) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_OccupationalCategory));

#line default
#line hidden
#nullable disable
                    // Occupational categories are searched through their own endpoints and ordered
                    // by Code, not Name.
                    WriteLiteral(@"'""></label>
                                    <div class=""col-sm-4"">
                                        <input type=""hidden"" class=""select2""
                                               data-bind=""value: OccupationalCategoryId, select2Query: { initUrl: '/OccupationalCategories/GetOption', queryUrl: '/OccupationalCategories/GetOptions', orderBy: 'Code', options: { allowClear: true, placeholder: '-' }}, css: inputFieldsCss"" />
                                    </div>
                                </div>

                                <div class=""form-group"">
                                    <div data-bind=""template: { name: 'formSelect2Enum-template', data: { value: 'NrrwStatus', displayName: '");
#nullable restore
#line (276,186)-(276,230) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_NrrwStatus));

#line default
#line hidden
#nullable disable
                    // NRRW status uses nrrwStatusOptions, whose empty labels were replaced with
                    // "-" when the script was written.
                    WriteLiteral("\', select2EnumOptions: { data: nrrwStatusOptions }, css: inputFieldsCss } }\"></div>\r\n                                </div>\r\n                                <!-- /ko -->\r\n                            ");
                }
                );
                // End of the employee form, processed with the same helper sequence as the
                // personal details form.
                __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The dose panel shows when IssueReturnEnterprise or TldDose is enabled, or when
                // IssueReturn is enabled and at least one of the four dose-limit periods is
                // visible.
                WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n                <!-- /ko -->\r\n                <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (282,74)-(282,129) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.IssueReturn.Enterprise.IssueReturnEnterpriseModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\')\r\n                 || QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (283,72)-(283,108) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.TldDose.TldDoseModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\')\r\n                 || (QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (284,72)-(284,110) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.IssueReturn.IssueReturnModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                // For example, with only IssueReturn enabled and every Is*DoseLimitsVisible()
                // false, the whole panel is hidden; if the month one turns true, the panel shows.
                WriteLiteral(@"')
                 && ($parent.IsYearDoseLimitsVisible()
                    || $parent.IsQuarterDoseLimitsVisible()
                    || $parent.IsMonthDoseLimitsVisible()
                    || $parent.IsDayDoseLimitsVisible()))-->
                <div class=""panel panel-primary"">
                    <div class=""panel-body"">
                        <h4>");
#nullable restore
#line (288,30)-(288,108) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Panel_DoseLimit_RcaOptions_Title);

#line default
#line hidden
#nullable disable
                // The dose-limit row repeats the IssueReturn part of the panel condition, so with
                // only Enterprise or TldDose enabled the panel shows without the limit selects.
                WriteLiteral(@"</h4>
                        <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled('");
#nullable restore
#line (289,86)-(289,124) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.IssueReturn.IssueReturnModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral(@"')
                            && ($parent.IsYearDoseLimitsVisible()
                            || $parent.IsQuarterDoseLimitsVisible()
                            || $parent.IsMonthDoseLimitsVisible()
                            || $parent.IsDayDoseLimitsVisible()) -->
                        <div class=""row"">
                            ");
                // Third form: the four dose-limit selects, grouped in twos as year with quarter
                // and month with day.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf551851", async() => {
                    WriteLiteral(@"
                                <div class=""form-group"">
                                    <div data-bind=""visible: $parent.IsYearDoseLimitsVisible"">
                                        <label for=""inputYearDoseLimit"" class=""col-sm-2 control-label"">");
#nullable restore
#line (297,107)-(297,155) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_YearDoseLimit));

#line default
#line hidden
#nullable disable
                    // Every dose-limit select uses the same /DoseLimits endpoints. Its own $parent
                    // filter, here YearDoseLimitFilter, narrows the choices to that period, and
                    // each select shows only while its period's visibility flag is true.
                    WriteLiteral(@"</label>
                                        <div class=""col-sm-4"">
                                            <input type=""hidden"" class=""select2"" id=""inputYearDoseLimit"" data-bind=""value: YearDoseLimitId, select2Query: { initUrl: '/DoseLimits/GetOption', queryUrl: '/DoseLimits/GetOptions', filter: $parent.YearDoseLimitFilter, orderBy: 'Name', options: { allowClear: true, placeholder: '-' } }, css: inputFieldsCss"" />
                                        </div>
                                    </div>
                                    <div data-bind=""visible: $parent.IsQuarterDoseLimitsVisible"">
                                        <label for=""inputQuarterDoseLimit"" class=""col-sm-2 control-label"">");
#nullable restore
#line (302,110)-(302,161) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_QuarterDoseLimit));

#line default
#line hidden
#nullable disable
                    // The quarter select is paired with the year select in the first form group.
                    WriteLiteral(@"</label>
                                        <div class=""col-sm-4"">
                                            <input type=""hidden"" class=""select2"" id=""inputQuarterDoseLimit"" data-bind=""value: QuarterDoseLimitId, select2Query: { initUrl: '/DoseLimits/GetOption', queryUrl: '/DoseLimits/GetOptions', filter: $parent.QuarterDoseLimitFilter, orderBy: 'Name', options: { allowClear: true, placeholder: '-' } }, css: inputFieldsCss"" />
                                        </div>
                                    </div>
                                </div>

                                <div class=""form-group"">
                                    <div data-bind=""visible: $parent.IsMonthDoseLimitsVisible"">
                                        <label for=""inputMonthDoseLimit"" class=""col-sm-2 control-label"">");
#nullable restore
#line (307,109)-(307,159) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_MonthDoseLimit));

#line default
#line hidden
#nullable disable
                    // The month select opens the second form group.
                    WriteLiteral(@"</label>
                                        <div class=""col-sm-4"">
                                            <input type=""hidden"" class=""select2"" id=""inputMonthDoseLimit"" data-bind=""value: MonthDoseLimitId, select2Query: { initUrl: '/DoseLimits/GetOption', queryUrl: '/DoseLimits/GetOptions', filter: $parent.MonthDoseLimitFilter, orderBy: 'Name', options: { allowClear: true, placeholder: '-' } }, css: inputFieldsCss"" />
                                        </div>
                                    </div>
                                    <div data-bind=""visible: $parent.IsDayDoseLimitsVisible"">
                                        <label for=""inputDayDoseLimit"" class=""col-sm-2 control-label"">");
#nullable restore
#line (312,108)-(312,156) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_DayDoseLimit));

#line default
#line hidden
#nullable disable
                    // The day select closes the second group, and the literal also closes the body
                    // of the dose-limit form.
                    WriteLiteral("</label>\r\n                                        <div class=\"col-sm-4\">\r\n                                            <input type=\"hidden\" class=\"select2\" id=\"inputDayDoseLimit\" data-bind=\"value: DayDoseLimitId, select2Query: { initUrl: \'/DoseLimits/GetOption\', queryUrl: \'/DoseLimits/GetOptions\', filter: $parent.DayDoseLimitFilter, orderBy: \'Name\', options: { allowClear: true, placeholder: \'-\' } }, css: inputFieldsCss\" />\r\n                                        </div>\r\n                                    </div>\r\n                                </div>\r\n                            ");
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The inhibit-entry row is rendered only when IssueReturnEnterprise is enabled.
                WriteLiteral("\r\n                        </div>\r\n                        <!-- /ko -->\r\n                        <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (319,94)-(319,149) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.IssueReturn.Enterprise.IssueReturnEnterpriseModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\') -->\r\n                        <div class=\"row\">\r\n                            ");
                // Fourth form: a single inhibit-entry radio list with help text.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf558207", async() => {
                    WriteLiteral("\r\n\r\n                                <div class=\"form-group\">\r\n                                    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'InhibitEntry\', displayName: \'");
#nullable restore
#line (324,192)-(324,234) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_InhibitEntry));

#line default
#line hidden
#nullable disable
                    // The two options carry the booleans true and false, each with its own
                    // localized text.
                    WriteLiteral("\', options: [{ value: true, text: \'");
#nullable restore
#line (324,295)-(324,371) "/Views/User/Edit.cshtml"
Write(QualaNor.Core.Resources.LocalizedText.User_Edit_Field_Option_InhibitEntry_Enabled);

#line default
#line hidden
#nullable disable
                    WriteLiteral("\' }, { value: false, text: \'");
#nullable restore
#line (324,384)-(324,461) "/Views/User/Edit.cshtml"
Write(QualaNor.Core.Resources.LocalizedText.User_Edit_Field_Option_InhibitEntry_Disabled);

#line default
#line hidden
#nullable disable
                    // Exactly one of the two help texts shows at a time, chosen by whether
                    // InhibitEntry() is truthy.
                    WriteLiteral("\' }], css: inputFieldsCss } }\"></div>\r\n                                </div>\r\n                                <div class=\"form-group\">\r\n                                    <div class=\"col-sm-offset-2 col-sm-5\">\r\n                                        <p data-bind=\"visible: $data.InhibitEntry()\" class=\"help-block\">");
#nullable restore
#line (327,109)-(327,171) "/Views/User/Edit.cshtml"
Write(QualaNor.Core.Resources.LocalizedText.User_InhibitEntry_HelpText_Enabled);

#line default
#line hidden
#nullable disable
                    WriteLiteral("</p>\r\n                                        <p data-bind=\"visible: !$data.InhibitEntry()\" class=\"help-block\">");
#nullable restore
#line (328,108)-(328,171) "/Views/User/Edit.cshtml"
Write(QualaNor.Core.Resources.LocalizedText.User_InhibitEntry_HelpText_Disabled);

#line default
#line hidden
#nullable disable
                    WriteLiteral("</p>\r\n                                    </div>\r\n                                </div>\r\n                            ");
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // Legal dose accounting is rendered only when TldDose is enabled.
                WriteLiteral("\r\n                        </div>\r\n                        <!-- /ko -->\r\n                        <!-- ko if: QualaNor.ViewModels.SiteViewModel.IsModuleEnabled(\'");
#nullable restore
#line (335,94)-(335,130) "/Views/User/Edit.cshtml"
Write(new QualaNor.Modules.TldDose.TldDoseModule().ModuleInfo.Name);

#line default
#line hidden
#nullable disable
                WriteLiteral("\') -->\r\n                        <div class=\"row\">\r\n                            ");
                // Fifth form, holding only the legal dose accounting radio list.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf562419", async() => {
                    WriteLiteral("\r\n                                <div class=\"form-group\">\r\n                                    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'LegalDoseAccounting\', displayName: \'");
#nullable restore
#line (339,200)-(339,253) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_LegalDoseAccounting));

#line default
#line hidden
#nullable disable
                    // The options come from legalDoseAccountingOptions, built from every
                    // LegalDoseAccounting member in the first script block.
                    WriteLiteral("', options: legalDoseAccountingOptions, css: inputFieldsCss } }\"></div>\r\n                                </div>\r\n                            ");
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The web portal panel has no module condition, so it is always rendered.
                WriteLiteral("\r\n                        </div>\r\n                        <!-- /ko -->\r\n                    </div>\r\n                </div>\r\n                <!-- /ko -->\r\n\r\n                <div class=\"panel panel-primary\">\r\n                    <div class=\"panel-body\">\r\n                        <h4>");
#nullable restore
#line (348,30)-(348,100) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Panel_WebPortalDetails_Title);

#line default
#line hidden
#nullable disable
                WriteLiteral("</h4>\r\n                        <div class=\"row\">\r\n                            ");
                // Sixth form: notification, email, phone and password.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "7feba1a0455a912b984119d87f31724bd2893d556d7ee97c98a2e148b8b96bf565093", async() => {
                    // The notification select shows only when IsNotificationMethodEnabled() is
                    // truthy.
                    WriteLiteral("\r\n                                <div class=\"form-group\" data-bind=\"visible: QualaNor.Core.DbModels.User.IsNotificationMethodEnabled()\">\r\n                                    <div data-bind=\"template: { name: \'formSelect2Enum-template\', data: { value: \'NotificationOption\', displayName: \'");
#nullable restore
#line (351,203)-(351,243) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_Notification));

#line default
#line hidden
#nullable disable
                    // Email is marked required while it is empty and the notification option is
                    // Email or Both. For example, choosing Both with no email and no phone marks
                    // both fields required.
                    WriteLiteral("\', select2EnumOptions: { data: userNotificationOptions }, css: inputFieldsCss } } \"></div>\r\n                                </div>\r\n\r\n                                <div class=\"form-group\" data-bind=\"css: { \'input-required\': !$data.EmailAddress() && (($data.NotificationOption() === QualaNor.Core.DbModels.UserNotificationOption.Email) || ($data.NotificationOption() === QualaNor.Core.DbModels.UserNotificationOption.Both)) }\">\r\n                                    <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'EmailAddress\', displayName: \'");
#nullable restore
#line (354,219)-(354,258) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_EmailAddress));

#line default
#line hidden
#nullable disable
                    // Cell phone shows only when IsCellPhoneNumberEnabled() is truthy, and it is
                    // marked required while empty with Sms or Both selected.
                    WriteLiteral("\', css: inputFieldsCss } }\"></div>\r\n                                </div>\r\n\r\n                                <div class=\"form-group\" data-bind=\"visible: QualaNor.Core.DbModels.User.IsCellPhoneNumberEnabled(), css: { \'input-required\': !$data.CellPhoneNumber() && (($data.NotificationOption() === QualaNor.Core.DbModels.UserNotificationOption.Sms) || ($data.NotificationOption() === QualaNor.Core.DbModels.UserNotificationOption.Both)) }\">\r\n                                    <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'CellPhoneNumber\', displayName: \'");
#nullable restore
#line (357,217)-(357,259) "/Views/User/Edit.cshtml"
Write(System.Security.SecurityElement.Escape(QualaNor.Core.Resources.LocalizedText.User_CellPhoneNumber));

#line default
#line hidden
#nullable disable
                    // The password block is left out when the upper-cased RoleId equals
                    // FixedRoleProvider.NoAccessId, or when the page controller's active query has
                    // an id.
                    WriteLiteral(@"', css: inputFieldsCss } }""></div>
                                </div>

                                <!-- ko ifnot: RoleId().toUpperCase() === QualaNor.Authentication.FixedRoleProvider.NoAccessId -->
                                <!-- ko ifnot: sylenix.spa.pagecontroller.activequery.id -->
                                <div class=""form-group"">
                                    <fieldset data-bind=""enable: EmailAddress"">
                                        <div data-bind=""with:$parent"">
                                            <div data-bind=""template: { name: 'formPassword-template', data: { value: 'Password', displayName: '");
#nullable restore
#line (364,182)-(364,223) "/Views/User/Edit.cshtml"
// The password template is bound to $parent. The fieldset around it is enabled only while
// EmailAddress has a value.
Write(System.Security.SecurityElement.Escape(QualaNor.Mvc.Resources.LocalizedText.User_Edit_Field_SetPassword));

#line default
#line hidden
#nullable disable
                    // The literal closes the fieldset before the server decides whether to add the
                    // unset-password message.
                    WriteLiteral("\', css: inputFieldsCss } }\"></div>\r\n                                        </div>\r\n                                    </fieldset>\r\n");
#nullable restore
#line (366,40)-(366,126) "/Views/User/Edit.cshtml"
                                     // Server-side: the unset-password message is emitted only in
                                     // the Default authentication mode; in any other mode the span
                                     // is not sent at all.
                                     if (SecurityOptions.Value.AuthenticationMode == SecurityAuthenticationMode.Default)
                                    {

#line default
#line hidden
#nullable disable
                    // The span renders its message only when HasUserIdentity() returns a falsy
                    // value.
                    WriteLiteral("                                        <span class=\"help-block col-sm-offset-2 col-sm-4\" data-bind=\"if: (!HasUserIdentity() || !HasUserIdentity())\">");
#nullable restore
#line (367,193)-(367,242) "/Views/User/Edit.cshtml"
Write(QualaNor.Mvc.Resources.LocalizedText.User_Edit_PasswordUnsetMessage);

#line default
#line hidden
#nullable disable
                    WriteLiteral(".</span>\r\n");
#nullable restore
#line (368,42)-(368,48) "/Views/User/Edit.cshtml"
                                    }

#line default
#line hidden
#nullable disable
                    // The literal closes the password group and the two Knockout blocks opened
                    // above it.
                    WriteLiteral("                                </div>\r\n                                <!-- /ko -->\r\n                                <!-- /ko -->\r\n                            ");
                }
                );
                // End of the web portal form, processed with the same helper sequence as the
                // others.
                __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // The save button template sits after all panels and outside every form, inside
                // the with: User and if: IsLoaded scope.
                WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n\r\n            <div data-bind=\"template: { name: \'formSaveBtn-template\' }\"></div>\r\n        </div>\r\n    </div>\r\n</div>\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The view activator sets this injected auth context before ExecuteAsync runs; the role
        /// assignment check in the script block reads it.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IAuthContext authContext { get; private set; } = default!;
#nullable restore
#line (4,2)-(4,58) "/Views/User/Edit.cshtml"
        /// <summary>
        /// Serves three capability checks: the edit flag in the script block and the two
        /// server-side gates around the sensitive fields.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public ICapabilityAuthorizationHandler capabilityAuthorizationHandler { get; private set; } = default!;

#line default
#line hidden
#nullable disable
#nullable restore
#line (25,2)-(25,68) "/Views/User/Edit.cshtml"
/// <summary>
/// Only AuthenticationMode is read from these options, to decide whether the unset-password message
/// is emitted.
/// </summary>
[global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IOptions<SecurityOptions> SecurityOptions { get; private set; } = default!;

#line default
#line hidden
#nullable disable
#nullable restore
#line (26,2)-(26,84) "/Views/User/Edit.cshtml"
[global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IOptions<ExternalAuthenticationOptions> ExternalAuthenticationOptions { get; private set; } = default!;

#line default
#line hidden
#nullable disable
        /// <summary>
        /// Standard view services, set by the view activator in the same way as the injected
        /// properties above.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        /// <summary>
        /// Html is used here for Display, which renders the two template sets, and Raw, which
        /// writes the enum display texts.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
