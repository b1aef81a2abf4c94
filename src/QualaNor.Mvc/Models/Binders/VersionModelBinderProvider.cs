/*
 * Hands MVC a VersionModelBinder for System.Version models and returns null for every other type,
 * so other providers handle those.
 */
using System;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace QualaNor.Mvc.Models.Binders
{
    public class VersionModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            
            if (context.Metadata.ModelType == typeof(System.Version))
            {
                return new VersionModelBinder();
            }

            return null;
        }
    }
}
