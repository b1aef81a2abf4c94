/*
 * Attaches value converters to model properties chosen by their exact CLR type.
 * ConfigureValueConverters handles DateTime and DateTime? on every provider, then takes one of two
 * branches: SQLite gets DateTimeOffset and Guid conversions and returns early, while other
 * providers get a DateOnly? conversion to a "date" column instead. ForEachPropertyOfType runs an
 * action on each builder that GetPropertiesOfType yields lazily. Only entity types already in
 * modelBuilder.Model are visited, so entity types must be added before this is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.EntityFrameworkCore.ValueConverters;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.Extensions
{
    public static class DbContextExtensions
    {
        public static void ConfigureValueConverters(this DbContext dbContext, ModelBuilder modelBuilder)
        {
            // DateTime fields must be saved with datetimekind UTC
            modelBuilder.ForEachPropertyOfType<DateTime>(propertyBuilder =>
            {
                propertyBuilder.HasConversion(new DateTimeKindValueConverter());
            });
            modelBuilder.ForEachPropertyOfType<DateTime?>(propertyBuilder =>
            {
                propertyBuilder.HasConversion(new NullableDateTimeKindValueConverter());
            });

            // The SQLite branch ends in a return, so SQLite never receives the DateOnly? mapping
            // at the end.
            if (dbContext.Database.IsSqlite())
            {
                // on SQLite store dates/times that include time offset as strings, all formatted in a uniform way
                modelBuilder.ForEachPropertyOfType<DateTimeOffset>(propertyBuilder =>
                {
                    propertyBuilder.HasConversion(new DateTimeOffsetToUtcStringConverter());
                });
                modelBuilder.ForEachPropertyOfType<DateTimeOffset?>(propertyBuilder =>
                {
                    propertyBuilder.HasConversion(new DateTimeOffsetToUtcStringConverter());
                });

                // on SQLite store Guids formatted in a uniform way
                modelBuilder.ForEachPropertyOfType<Guid>(propertyBuilder =>
                {
                    propertyBuilder.HasConversion(new Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter());
                });
                modelBuilder.ForEachPropertyOfType<Guid?>(propertyBuilder =>
                {
                    propertyBuilder.HasConversion(new Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter());
                });

                // Leaving here skips the DateOnly? "date" column setup, which applies to
                // non-SQLite providers only.
                return;
            }

            modelBuilder.ForEachPropertyOfType<DateOnly?>(propertyBuilder =>
            {
                propertyBuilder.HasConversion(new NullableDateOnlyConverter()).HasColumnType("date");
            });
        }


        /// <summary>
        /// Returns the same ModelBuilder, so calls can be chained.
        /// </summary>
        public static ModelBuilder ForEachPropertyOfType<T>(this ModelBuilder modelBuilder, Action<PropertyBuilder> action)
        {
            var propertyBuilders = modelBuilder.GetPropertiesOfType<T>();
            foreach (var propertyBuilder in propertyBuilders)
            {
                action.Invoke(propertyBuilder);
            }

            return modelBuilder;
        }

        /// <summary>
        /// The properties are enumerated lazily, so each builder is looked up only as the caller
        /// iterates.
        /// </summary>
        public static IEnumerable<PropertyBuilder> GetPropertiesOfType<T>(this ModelBuilder modelBuilder)
        {
            foreach (var entityType in modelBuilder.Model.GetEntityTypes())
            {
                // The type match is exact, so a DateTime filter does not pick up DateTime?
                // properties; that is why each nullable form is registered separately.
                var properties = entityType.ClrType.GetProperties().Where(m => m.PropertyType == typeof(T));
                foreach (var property in properties)
                {
                    // Properties missing from the EF model are skipped, as are all properties of
                    // owned entity types, so those receive no converter.
                    if (entityType.FindProperty(property) != null && !entityType.IsOwned())
                    {
                        yield return modelBuilder.Entity(entityType.Name).Property(property.Name);
                    }
                }
            }
        }
    }
}
