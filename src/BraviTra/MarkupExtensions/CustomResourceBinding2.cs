/*
 * Parses the same [prefix:]typeName.staticMemberName syntax as CustomResourceBinding but yields
 * the CustomResourceManager key for the static property itself rather than a binding.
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
    public class CustomResourceBinding2 : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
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

            if (string.IsNullOrEmpty(Member) || !Member.Contains("."))
            {
                throw new XamlParseException("Syntax for x:CustomResourceBinding is [Member=][prefix:]typeName.staticMemberName");
            }

            // Splitting at the last dot lets the type part keep any XAML prefix for the resolver.
            var lastDotIndex = Member.LastIndexOf('.');
            var typeName = Member.Substring(0, lastDotIndex);
            var membername = Member.Substring(lastDotIndex + 1);
            var type = resolver.Resolve(typeName, serviceProvider);
            // Matches a static property by exact name; a field or an instance property is not
            // found and leads to the exception below.
            var memberInfo = type.GetRuntimeProperties().FirstOrDefault(pi => pi.Name == membername && pi.GetMethod.IsStatic);

            if (memberInfo != default(PropertyInfo))
            {
                // This is the same key CustomResourceBinding passes as its converter parameter, so
                // both extensions address the same resource.
                return CustomResourceManager.GetCustomResourceKey(memberInfo);
            }

            throw new XamlParseException("No static member found for " + Member);
        }
    }
}
