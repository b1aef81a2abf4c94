/*
 * Binds a model declared as an interface or base type to the concrete type named in the request's
 * $type value. If that type can be resolved, has a parameterless constructor and fits the declared
 * type, a binder is built for it and bound into a new instance. Otherwise, binding goes to the
 * first other registered provider that returns a binder. ConcreteModelBinderProvider returns this
 * binder for model types in its chosen namespaces.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;


namespace Sylenix.Mvc.WebApi.ModelBinders
{
    /// <summary>
    /// `ModelBinder` for updates involving interfaces.
    /// </summary>
    public class ConcreteModelBinder : IModelBinder
    {
        /// <summary>
        /// These are kept from construction and reused for every request. Binder creation from the
        /// shared context and provider list is serialized through the static lock.
        /// </summary>
        private readonly ModelBinderProviderContext context;
        private readonly IList<IModelBinderProvider> modelBinderProviders;
        private static readonly object lockObject = new object();

        public ConcreteModelBinder(ModelBinderProviderContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));

            var options = context.Services.GetRequiredService<IOptions<MvcOptions>>();
            modelBinderProviders = options.Value.ModelBinderProviders;
        }

        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            // For the model name order, this looks up order.$type. A top-level model with an empty
            // name looks up $type.
            var valueProviderResult = bindingContext.ValueProvider.GetValue(string.IsNullOrEmpty(bindingContext.ModelName) ? "$type" : bindingContext.ModelName + ".$type");

            Type? concreteModelType = null;
            if (valueProviderResult.FirstValue != null)
            {
                // Type.GetType returns null for a name it cannot resolve, and binding then falls
                // back to the next binder.
                concreteModelType = Type.GetType(valueProviderResult.FirstValue);
            }

            var hasParameterlessConstructor = concreteModelType?.HasParameterlessConstructor() ?? false;
            var isAssignableFrom = concreteModelType?.Is(bindingContext.ModelMetadata.ModelType) ?? false;

            if (hasParameterlessConstructor && isAssignableFrom && concreteModelType is {})
            {
                // We need to create a new `ModelMetadata` that is for the concrete type.
                ModelMetadata concreteMetadata;
                IModelBinder? concreteBinder;

                lock (lockObject)
                {
                    // With the concreteMetadata we can use the `context.CreateBinder` to create
                    // a binder that is in the scope of the concrete type for this request.
                    concreteMetadata = this.context.MetadataProvider.GetMetadataForType(concreteModelType);
                    concreteBinder = this.context.CreateBinder(concreteMetadata);
                }

                // If the factory returns this same binder, delegating to it would loop forever, so
                // the next provider is used instead.
                if (concreteBinder == this)
                {
                    concreteBinder = GetNextBinder();
                    await concreteBinder.BindModelAsync(bindingContext).ConfigureAwait(true);
                }
                else
                {
                    // A new instance is put in place and the metadata is swapped, so the delegated
                    // binder fills in the properties of the concrete type, not the declared one.
                    var concreteModel = Activator.CreateInstance(concreteModelType);
                    bindingContext.Model = concreteModel;
                    bindingContext.ModelMetadata = concreteMetadata;
                    await concreteBinder.BindModelAsync(bindingContext).ConfigureAwait(true);
                }
            }
            else
            {
                var concreteBinder = GetNextBinder();
                await concreteBinder.BindModelAsync(bindingContext).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Providers are tried in MvcOptions order, skipping ConcreteModelBinderProvider, and each
        /// is asked with the original context for the declared type. It throws if none returns a
        /// binder.
        /// </summary>
        private IModelBinder GetNextBinder()
        {
            IModelBinder? concreteBinder = null;

            foreach (var provider in modelBinderProviders.Where(m => m is not ConcreteModelBinderProvider))
            {
                lock (lockObject)
                {
                    concreteBinder = provider.GetBinder(context);
                }

                if (concreteBinder != null)
                {
                    break;
                }
            }

            if (concreteBinder == null)
            {
                throw new Exception("A suitable model binder cannot be found.");
            }

            return concreteBinder;
        }
    }
}
