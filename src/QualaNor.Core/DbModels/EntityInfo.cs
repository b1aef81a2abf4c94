using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// The entity info.
    /// </summary>
    [Microsoft.EntityFrameworkCore.Owned]
    [JSViewModel]
    public class EntityInfo
    {
        #region Fields

        /// <summary>
        /// The json serializer settings to use to serialize and deserialize the entity as JSON.
        /// </summary>
        private static readonly JsonSerializerSettings JSON_SERIALIZER_SETTINGS = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Objects,
            SerializationBinder = new EntityTypeBinder()
        };

        /// <summary>
        /// Binds embedded type names only to application types and plain data types.
        /// </summary>
        private sealed class EntityTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = base.BindToType(assemblyName, typeName);
                if (type == null || !IsAllowed(type))
                {
                    throw new JsonSerializationException($"Type '{typeName}' is not allowed.");
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                    if (type == typeof(Nullable<>)
                        || type.Namespace == "System.Collections.Generic"
                        || type.Namespace == "System.Collections.ObjectModel")
                    {
                        return true;
                    }
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                    || type.Assembly == typeof(EntityInfo).Assembly
                    || (type.Namespace != null && (type.Namespace == "QualaNor" || type.Namespace.StartsWith("QualaNor.", StringComparison.Ordinal)));
            }
        }

        #endregion Fields

        #region Properties

        [JsonIgnore]
        public string entityJson { get; set; }

        /// <summary>
        /// Gets or sets the entity key.
        /// </summary>
        /// <value>The entity key.</value>
        [Display(nameof(LocalizedText.SyncEntryFailure_EntityKey), typeof(LocalizedText))]
        public byte[] EntityKey { get; set; }

        /// <summary>
        /// Gets or sets the entity id.
        /// </summary>
        /// <value>The entity id.</value>
        [Display(nameof(LocalizedText.SyncEntryFailure_EntityId), typeof(LocalizedText))]
        public Guid EntityId { get; set; }

        /// <summary>
        /// Gets or sets the serialized entity as a string.
        /// </summary>
        /// <value>The entity.</value>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [Display(nameof(LocalizedText.SyncEntryFailure_Entity), typeof(LocalizedText))]
        public object Entity
        {
            get
            {
                object entity = null;
                if (entityJson != null)
                {
                    entity = JsonConvert.DeserializeObject<object>(entityJson, JSON_SERIALIZER_SETTINGS);
                }
                return entity;
            }
            set
            {
                string json = null;
                if (value != null)
                {
                    json = JsonConvert.SerializeObject(value, JSON_SERIALIZER_SETTINGS);
                }
                entityJson = json;
            }
        }

        /// <summary>
        /// Gets or sets the type of change that was performed on this entity.
        /// </summary>
        /// <value>The type of change.</value>
        [Display(nameof(LocalizedText.SyncEntryFailure_ChangeType), typeof(LocalizedText))]
        public ChangeType ChangeType { get; set; }

        /// <summary>
        /// Gets or sets the change number.
        /// </summary>
        /// <value>The change number.</value>
        [Display(nameof(LocalizedText.SyncEntryFailure_ChangeNo), typeof(LocalizedText))]
        public long ChangeNo { get; set; }

        /// <summary>
        /// Gets or sets the entity clr type full name.
        /// </summary>
        /// <value>The entity clr type full name.</value>
        [Display(nameof(LocalizedText.SyncEntryFailure_EntityClrTypeFullName), typeof(LocalizedText))]
        public string EntityClrTypeFullName { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Validate the entity.
        /// </summary>
        public void Validate()
        {
            if (EntityId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.EntityInfo_Exception_EntityIdRequired);
            }

            if (string.IsNullOrEmpty(EntityClrTypeFullName))
            {
                throw new ValidationException(LocalizedText.EntityInfo_Exception_EntityClrTypeFullNameRequired);
            }
        }

        #endregion Methods
    }
}
