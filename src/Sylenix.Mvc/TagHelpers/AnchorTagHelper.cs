/*
 * Hides or disables links on every <a> tag that the current user may not open, checking each
 * target with IViewAuthorizationHandler. If a static href is not allowed, it is removed and the
 * navdisabled class is added. A Knockout data-bind href is handled differently: an anchor whose
 * class contains btn is not rendered at all, and any other anchor becomes a span with navdisabled.
 */
using Sylenix.Logging;
using Sylenix.Mvc.Authorization;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace Sylenix.Mvc.TagHelpers
{
#pragma warning disable S101 // Types should be named in PascalCase
    [HtmlTargetElement("a")]
    public class AnchorTagHelper : TagHelper
#pragma warning restore S101 // Types should be named in PascalCase
    {
        internal const string ANCHOR_TAG = "a";
        private const string HREF_ATTRIBUTE = "href";
        private const string DATABIND_ATTRIBUTE = "data-bind";
        private const string CSS_ATTRIBUTE = "class";
        private const string NAV_DISABLED_CLASS = "navdisabled";
        private const string SPAN_TAG = "span";
        private const string BTN_CLASSNAME = "btn";
        private readonly IViewAuthorizationHandler viewAuthorizationHandler;
        /// <summary>
        /// Captures only a quoted literal, as in href: '/orders' or href:"/orders", and only the
        /// first one in the binding. An href bound to an expression is not checked.
        /// </summary>
        private static readonly Regex DATABINDHREF_REGEX = new Regex(@"href: ?['""]([^'""]*)['""]", RegexOptions.Compiled);
        /// <summary>
        /// These are compared as whole strings after the path has been lowercased.
        /// </summary>
        private static readonly string[] HREF_EXCEPTIONS =
        [
            "javascript:void(0)",
            "#",
            "/",
            "~/",
            "license",
        ];

        private static ILogger log => LogHelper.GetLogger<AnchorTagHelper>();

        public AnchorTagHelper(IViewAuthorizationHandler viewAuthorizationHandler)
        {
            this.viewAuthorizationHandler = viewAuthorizationHandler;
        }

        /// <summary>
        /// Only the part before the first ? is checked. For example, /orders/list?id=3 is checked
        /// as /orders/list, while # and any path that starts with http are allowed without asking
        /// the handler.
        /// </summary>
        private bool ValidateHref(string href)
        {
            string[] hrefPortions = (href?.Split("?")
                .FirstOrDefault() ?? string.Empty)
                .Split("?");
            string path = hrefPortions.FirstOrDefault() ?? string.Empty;

            bool accessGranted = path.StartsWith("http") ||
                HREF_EXCEPTIONS.Contains(path.ToLower()) ||
                viewAuthorizationHandler.HasAccess(path);

            if (!accessGranted)
            {
                log.Trace(m => m("Generating anchor with without user have access to URL: {0}", path), null);
            }

            return accessGranted;
        }

        /// <summary>
        /// For example, the class nav-link becomes nav-link navdisabled, and a tag with no class
        /// gets just navdisabled.
        /// </summary>
        private static void AddDisabledNavCss(TagHelperOutput output)
        {
            string css = output.Attributes.ContainsName(CSS_ATTRIBUTE) ?
                output.Attributes[CSS_ATTRIBUTE].Value?.ToString() + " " :
                "";

            css += NAV_DISABLED_CLASS;

            output.Attributes.RemoveAll(CSS_ATTRIBUTE);
            output.Attributes.Add(CSS_ATTRIBUTE, css);
        }


        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            if (output.Attributes.ContainsName(HREF_ATTRIBUTE))
            {
                string href = output.Attributes[HREF_ATTRIBUTE].Value.ToString()!;
                if (!ValidateHref(href))
                {
                    output.Attributes.RemoveAll(HREF_ATTRIBUTE);
                    AddDisabledNavCss(output);
                }
            }

            if (output.Attributes.ContainsName(DATABIND_ATTRIBUTE))
            {
                var dataBindAttribute = output.Attributes[DATABIND_ATTRIBUTE];
                string dataBind = dataBindAttribute?.Value.ToString() ?? string.Empty;

                var match = DATABINDHREF_REGEX.Match(dataBind);
                if (match.Success)
                {
                    if (!ValidateHref(match.Groups[1].Value))
                    {
                        // The btn test is a substring match, so a class such as btn-group also
                        // causes the element to be removed.
                        var cssAttribute = output.Attributes[CSS_ATTRIBUTE];
                        string css = cssAttribute?.Value.ToString() ?? string.Empty;
                        bool isBtn = css.Contains(BTN_CLASSNAME);
                        if (isBtn)
                        {
                            output.SuppressOutput();
                            return;
                        }

                        output.TagName = SPAN_TAG;
                        AddDisabledNavCss(output);
                    }
                }
            }
        }

    }
}
