/*
 * Builds JavaScript constructor functions for Knockout view models from .NET types marked with
 * JSViewModelAttribute. GenerateScripts finds the marked types in the given assemblies and joins
 * the output of GenerateJsViewModel for each one. Each constructor first creates its namespace
 * objects, applies the base view model, and records $type and typeName. It then adds the fields
 * from the attribute and one observable per public property, and last raises a viewModelInitiated
 * event on the document. The $type string is the value ConcreteModelBinder reads to choose the
 * concrete type when a request is bound.
 */
using System.Reflection;
using System.Text;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using Sylenix.CS.Attributes;


namespace Sylenix.Mvc.Scripts.Generation
{
    public static class JSViewModelGenerator
    {
        public static string GenerateScripts(Assembly assembly)
        {
            return GenerateScripts([assembly]);
        }

        public static string GenerateScripts(params Assembly[] assemblies)
        {
            var sb = new StringBuilder();

            var jsViewModelTypes = GetJsViewModelTypes(assemblies);

            foreach (var t in jsViewModelTypes)
            {
                string script = GenerateJsViewModel(t);
                sb.AppendLine(script);
            }

            return sb.ToString();
        }


        /// <summary>
        /// The attribute is checked with inherit set to false, so a subclass of a marked type is
        /// only included if it is marked itself. Assembly.GetTypes throws if any type in an
        /// assembly cannot be loaded.
        /// </summary>
        public static List<Type> GetJsViewModelTypes(params Assembly[] assemblies)
        {
            var types = assemblies
                .SelectMany(m => m.GetTypes())
                .Where(m => m.GetTypeInfo()
                    .GetCustomAttributes(typeof(JSViewModelAttribute), inherit: false).Length != 0)
                .ToList();

            return types;
        }

        public static string GenerateJsViewModel(this Type type)
        {
            // A single generic type that is marked makes the whole GenerateScripts call fail.
            if (type.IsGenericType)
            {
                throw new NotSupportedException($"GenerateJsViewModel: Generic types are not supported. Remove the [JsViewModel] from type {type.FullName}.");
            }

            var sb = new StringBuilder();

            string typeNameWithNamespace = $"{type.Namespace}.{type.Name}";

            sb.AppendLine(GenerateNamespace(type));

            sb.AppendLine($"{typeNameWithNamespace} = function () {{");

            sb.AppendLine("    sylenix.spa.models.viewmodelbase.apply(this);");
            sb.AppendLine();

            sb.AppendLine("    var self = this;");
            // For a type Shop.Models.Order in an assembly named Shop.Models, this gives
            // 'Shop.Models.Order, Shop.Models'. Only the simple assembly name is kept, which is
            // enough for Type.GetType in ConcreteModelBinder.
            sb.AppendLine($"    self.$type = '{type.FullName}, {type.GetTypeInfo().Assembly.FullName?.Split(',').First()}';");
            sb.AppendLine($"    self.typeName = '{typeNameWithNamespace}';");
            sb.AppendLine();

            // This check is repeated because GenerateJsViewModel is public and can be called on a
            // type that is not marked.
            var attr = (JSViewModelAttribute?)type.GetTypeInfo().GetCustomAttribute(typeof(JSViewModelAttribute), inherit: false) 
                ?? throw new InvalidOperationException($"GenerateJsViewModel: Type {type.FullName} does not have a JSViewModelAttribute.");

            sb.AppendLine(attr.GenerateFields());

            sb.AppendLine("    /* properties */");
            foreach (var property in type.GetProperties())
            {
                sb.AppendLine(property.GenerateKoProperty());
            }
            sb.AppendLine();

            sb.AppendLine("    $(document).trigger({ type: 'viewModelInitiated', viewModel: self });");
            sb.AppendLine("};");
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// The attribute values are placed inside single quotes exactly as they are.
        /// </summary>
        static string GenerateFields(this JSViewModelAttribute attr)
        {
            var sb = new StringBuilder();

            sb.AppendLine("    /* not persisted */");

            if (!string.IsNullOrEmpty(attr.Controller))
            {
                sb.AppendLine($"    self.Controller ='{attr.Controller}';");
            }

            if (!string.IsNullOrEmpty(attr.GetMethod))
            {
                sb.AppendLine($"    self.GetMethod = '{attr.GetMethod}';");
            }

            return sb.ToString();
        }


        /// <summary>
        /// For the namespace Shop.Models, this writes one guard for Shop and then one for
        /// Shop.Models, so each level exists before the type is assigned. A type with no namespace
        /// gets no guards.
        /// </summary>
        static string GenerateNamespace(this Type type)
        {
            var sb = new StringBuilder();

            var namespaces = type.Namespace?.Split('.') ?? [];
            for (int i = 0; i < namespaces.Length; i++)
            {
                string ns = string.Join(".", namespaces.Take(i + 1));
                sb.AppendLine($"if (typeof {ns} == typeof undefined) {ns} = {{}};");
            }

            return sb.ToString();
        }

        /// <summary>
        /// For example, a List&lt;OrderLine&gt; property, where OrderLine is marked, becomes
        /// self.Lines = ko.observableArray().extend({ type: Shop.Models.OrderLine });. Numeric
        /// types also get the number extender.
        /// </summary>
        static string GenerateKoProperty(this PropertyInfo property)
        {
            var sb = new StringBuilder();

            if (property.PropertyType.IsEnumerable())
            {
                sb.Append($"    self.{property.Name} = ko.observableArray()");
            }
            else
            {
                sb.Append($"    self.{property.Name} = ko.observable()");
            }

            if (property.PropertyType.IsNumeric())
            {
                sb.Append(".extend({ number: null })");
            }

            // A non-generic enumerable uses GetElementType. That returns null for anything that is
            // not an array, and the check below then throws.
            Type? type =
                (property.PropertyType.IsEnumerable() && property.PropertyType.GetTypeInfo().IsGenericType) ?
                    property.PropertyType.GenericTypeArguments.First() :
                (property.PropertyType.IsEnumerable()) ? // enumerable but not generic
                    property.PropertyType.GetElementType() :
                property.PropertyType;

            if (type is null)
            {
                throw new InvalidOperationException($"GenerateKoProperty: Unable to determine observable type for property {property.Name}.");
            }

            if (type.GetTypeInfo().GetCustomAttributes(typeof(JSViewModelAttribute), inherit: false).Length != 0)
            {
                sb.Append($".extend({{ type: {type.Namespace}.{type.Name} }})");
            }

            sb.Append(';');

            return sb.ToString();
        }
    }
}
