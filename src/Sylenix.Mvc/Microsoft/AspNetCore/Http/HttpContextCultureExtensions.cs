using System.Globalization;
using Microsoft.AspNetCore.Localization;

namespace Microsoft.AspNetCore.Http
{
    public static class HttpContextCultureExtensions
    {
        /// <summary>
        /// The culture request localization chose for this request, else the thread's current culture.
        /// </summary>
        public static CultureInfo GetCultureInfo(this HttpContext httpContext)
            => httpContext.Features.Get<IRequestCultureFeature>()?.RequestCulture.Culture ?? CultureInfo.CurrentCulture;
    }
}
