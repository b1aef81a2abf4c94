/*
 * Persists a named, scope-managed grid configuration, optionally tied to a user, and stores its
 * layers as one JSON text column. The Layers property serializes to and deserializes from the
 * private layersJSON property on every access. AddMapping maps that private property to the column
 * named Layers.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.DataGrid;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    public class DataGridConfiguration : ScopeManagedEntity
    {
        /// <summary>
        /// TypeNameHandling.All writes .NET type names into the JSON so that derived layer types
        /// are restored as their own types.
        /// </summary>
        private static readonly JsonSerializerSettings DATAGRIDCONFIGURATION_SERIALIZER_SETTINGS = new ()
        {
            TypeNameHandling = TypeNameHandling.All,
        };
        
        public string Name { get; set; }
        public Guid? UserId { get; set; }

        //Database fields, use non-database property to access (below)
        private string layersJSON { get; set; }

        [NotMapped]
        public GridLayer[] Layers 
        { 
            // Each read deserializes a new array, so changing the returned elements does not
            // update the stored JSON; assign Layers again to save changes.
            get
            {
                GridLayer[] layers = null;
                if (layersJSON != null)
                {
                    layers = JsonConvert.DeserializeObject<GridLayer[]>(layersJSON, DATAGRIDCONFIGURATION_SERIALIZER_SETTINGS);
                }

                return layers;
            }
            set
            {
                string json = null;
                // Assigning null clears the stored JSON, and later reads return null.
                if (value != null)
                {
                    json = JsonConvert.SerializeObject(value, DATAGRIDCONFIGURATION_SERIALIZER_SETTINGS);
                }
                layersJSON = json;
            }           
        }

        public static EntityTypeBuilder<DataGridConfiguration> AddMapping(ModelBuilder modelBuilder)
        {
            var builder = modelBuilder.Entity<DataGridConfiguration>();
            builder.Property(m => m.layersJSON).HasColumnName("Layers");

            return builder;
        }
    }
}
