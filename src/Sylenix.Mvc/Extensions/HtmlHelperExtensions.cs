using Microsoft.AspNetCore.Mvc.Rendering;
using System.Security;
using Microsoft.AspNetCore.Html;
using System.Web;

namespace Sylenix.Mvc.Extensions
{
    public static class HtmlHelperExtensions
    {
        public static IHtmlContent ForHtml(this IHtmlHelper htmlHelper, string text)
        {
            // Escape replaces < > & " and ' with entities. Raw keeps Razor from encoding the
            // result a second time.
            return htmlHelper.Raw(SecurityElement.Escape(text));
        }

        /// <summary>
        /// Encodes the given string for direct inclusion in a JavaScript data string.
        /// Escaping characters such as double quotes, newlines, single quotes, HTML tags.
        /// </summary>
        public static string ForJs(this IHtmlHelper htmlHelper, string text)
        {
            // Adds no surrounding quotes, so the calling markup must supply them.
            return HttpUtility.JavaScriptStringEncode(text);
        }
    }
}
