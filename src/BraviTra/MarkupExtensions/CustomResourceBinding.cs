/*
 * XAML markup extension that turns a reference to a static property into a binding on
 * CustomResourceManager.Instance.CustomResources. ProvideValue resolves the type through the XAML
 * type resolver, finds the static property and derives a resource key from it. A
 * CustomResourcesConverter then receives that key as its parameter, and the property's current
 * value serves as the fallback.
 */
using Sylenix.CS.Universal.Models;
using QualaNor.Client.Shared.Helpers;
using QualaNor.SensorTypes.Units;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.MarkupExtensions
{
    [ContentProperty("Member")]
    public class CustomResourceBinding : IMarkupExtension<BindingBase>
    {
        public string Member { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            var resolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;

            if (resolver == null)
            {
                throw new ArgumentException("No IXamlTypeResolver in IServiceProvider");
            }

            // Member needs at least one dot, as in "local:Strings.Title".
            if (string.IsNullOrEmpty(Member) || !Member.Contains("."))
            {
                throw new XamlParseException("Syntax for x:CustomResourceBinding is [Member=][prefix:]typeName.staticMemberName");
            }

            // Splitting at the last dot lets the type name keep its prefix: "local:Strings.Title"
            // gives the type "local:Strings" and the member "Title".
            var lastDotIndex = Member.LastIndexOf('.');
            var typeName = Member.Substring(0, lastDotIndex);
            var membername = Member.Substring(lastDotIndex + 1);
            var type = resolver.Resolve(typeName, serviceProvider);
            // Only a static property whose name matches exactly is accepted; when none matches,
            // the exception below is thrown.
            var memberInfo = type.GetRuntimeProperties().FirstOrDefault(pi => pi.Name == membername && pi.GetMethod.IsStatic);

            if (memberInfo != default(PropertyInfo))
            {
                var key = CustomResourceManager.GetCustomResourceKey(memberInfo);
                // The property's value at load time becomes the FallbackValue, used when the
                // binding cannot produce a value.
                var initialValue = memberInfo.GetMethod.Invoke(null, new object[0]);

                return new Binding
                {
                    Source = CustomResourceManager.Instance,
                    Path = nameof(CustomResourceManager.CustomResources),
                    Converter = new CustomResourcesConverter(),
                    ConverterParameter = key,
                    FallbackValue = initialValue,
                };
            }

            throw new XamlParseException("No static member found for " + Member);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
