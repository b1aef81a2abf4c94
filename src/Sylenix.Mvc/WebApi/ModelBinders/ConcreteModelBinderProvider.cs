using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Sylenix.Mvc.WebApi.ModelBinders
{
    public class ConcreteModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            ArgumentNullException.ThrowIfNull(context, nameof(context)); 

            Type modelType = context.Metadata.ModelType;
            // Only types whose namespace starts with "Sylenix." or "QualaNor." (ignoring case) get
            // this binder.
            if (modelType.Namespace != null && (modelType.Namespace.StartsWith("Sylenix.", StringComparison.OrdinalIgnoreCase) || modelType.Namespace.StartsWith("QualaNor.", StringComparison.OrdinalIgnoreCase)))
            {
                return new ConcreteModelBinder(context);
            }

            // It is an error for a IModelBinderProvider to return a IModelBinder
            // for a model type that it was not written to handle.
            return null!;
        }
    }
}
