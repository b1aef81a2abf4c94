/*
 * Base for attributes whose text is either a literal or a key into a resource class. DisplayName
 * resolves it on each read: a missing name gives null, and no resource type gives the name itself.
 * Otherwise the resource class's ResourceManager looks the key up. Managers are cached per
 * resource type in one static dictionary shared by every derived attribute.
 */
using Sylenix.CS.Universal.Concurrency;
using System;
using System.Reflection;
using System.Resources;

namespace Sylenix.CS.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public abstract class TextAttribute : Attribute
    {
        private const string RESOURCE_MANAGER_PROPERTY_NAME = "ResourceManager";
        private static readonly ThreadSafeDictionary<Type, ResourceManager> resourceManagers = new ThreadSafeDictionary<Type, ResourceManager>();
        private string name;

        private Type resourceType;

        /// <summary>
        /// For the named form, e.g. [Display(ResourceType = typeof(X), Name = "Key")].
        /// </summary>
        protected TextAttribute() { }

        public TextAttribute(string name)
        {
            this.name = name;
        }

        public TextAttribute(string name, Type resourceType)
            : this(name)
        {
            // GetRuntimeProperty also finds public static properties, so the key must exist as a
            // public static string property on the resource class; that is why the message asks
            // for a public resource file.
            var property = resourceType.GetRuntimeProperty(this.name);

            if (property == null)
            {
                throw new ArgumentException(string.Format(
                                "The resource type '{0}' doesn't contain a property named '{1}'. "
                                + "Please ensure that the property exists and that the resource file is set to public.", 
                                    resourceType.FullName, this.name));
            }

            if (property.PropertyType != typeof(string))
            {
                throw new ArgumentException(string.Format(
                                "The property '{1}' of the type '{0}' does not return a string.", resourceType.FullName, this.name));
            }

            this.resourceType = resourceType;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// This setter is used by the named-argument form and skips the existence and string-type
        /// checks that the two-argument constructor makes.
        /// </summary>
        public Type ResourceType
        {
            get => resourceType;
            set => resourceType = value;
        }

        public string DisplayName
        {
            get
            {
                return GetDisplayName();
            }
        }

        private string GetDisplayName()
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (resourceType == null)
            {
                return name;
            }

            ResourceManager manager = resourceManagers.GetOrAdd(resourceType, k =>
            {
                // The manager comes from the type's public static ResourceManager property and is
                // read once per type.
                PropertyInfo resourceManagerProperty = resourceType.GetProperty(RESOURCE_MANAGER_PROPERTY_NAME, BindingFlags.Static | BindingFlags.Public);

                var resourceManager = (ResourceManager)resourceManagerProperty.GetValue(null, null);

                return resourceManager;
            });

            // GetString resolves the key for the current UI culture.
            return manager.GetString(name);
        }
    }
}
