/*
 * Binds System.Version from form posts, either from one field named after the model, such as
 * "5.51.0", or from separate Major, Minor, Build and Revision fields under the model name.
 * Requests without form content leave the result unset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace QualaNor.Mvc.Models.Binders
{
    /// <summary>
    /// Be able to bind on client version number. It can support both formats: string "5.51.0" and object {Major: 5, Minor: 51}
    /// </summary>
    public class VersionModelBinder : IModelBinder
    {
        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            if (bindingContext == null)
            {
                throw new ArgumentNullException(nameof(bindingContext));
            }
            
            if (!bindingContext.HttpContext.Request.HasFormContentType)
                return;

            var formCollection = await bindingContext.HttpContext.Request.ReadFormAsync().ConfigureAwait(false);
            Version version;

            // A field with the exact model name wins over the part fields; Version.Parse throws on
            // text such as "5" that lacks a minor part.
            if (formCollection.ContainsKey(bindingContext.ModelName)) // version as string
                version = Version.Parse(formCollection[bindingContext.ModelName]);

            else // version as a Object
            {
                var major    = GetPropertyValueAsInt(formCollection, bindingContext.ModelName, nameof(System.Version.Major));
                var minor    = GetPropertyValueAsInt(formCollection, bindingContext.ModelName, nameof(System.Version.Minor));
                var build    = GetPropertyValueAsInt(formCollection, bindingContext.ModelName, nameof(System.Version.Build));
                var revision = GetPropertyValueAsInt(formCollection, bindingContext.ModelName, nameof(System.Version.Revision));

                if (build == -1)
                    version = new Version(major, minor);

                else if (revision == -1)
                    version = new Version(major, minor, build);

                else version = new Version(major, minor, build, revision);
            }

            bindingContext.Result = ModelBindingResult.Success(version);
        }

        /// <summary>
        /// Joins the non-empty key parts with dots, e.g. ("ver", "Major") gives "ver.Major" and an
        /// empty model name gives "Major". Returns 0 when the key is absent; int.Parse throws on
        /// non-numeric text.
        /// </summary>
        private int GetPropertyValueAsInt(Microsoft.AspNetCore.Http.IFormCollection formCollection, params string[] keyParts)
        {
            var key   = keyParts.Where(m => !string.IsNullOrEmpty(m)).StringJoin(".");
            var value = formCollection.ContainsKey(key) ? int.Parse(formCollection[key]) : 0;

            return value;
        }
    }
}
