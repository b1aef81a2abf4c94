/*
 * Sets up Entity Framework Core model mappings. Every AddTphMapping overload funnels into the one
 * taking both a column name and a value factory. That overload registers a discriminator column on
 * the base entity and one discriminator value per derived type. The other overloads fill in
 * defaults: the column name is the entity's type name plus "Type", and the value comes from the
 * factory below. ConfigureSyncChangeEntry gives change-entry entities a generated key and a unique
 * ID index.
 */
using Sylenix.Reflection;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels;
using System;
using System.Linq.Expressions;

namespace QualaNor.Core.Classes.Extensions
{
    public static class EntityTypeBuilderExtensions
    {
        /// <summary>
        /// The default discriminator value is the Discriminator of a DiscriminatorAttribute on the
        /// derived type when one is present, and otherwise the type's plain class name.
        /// </summary>
        private static readonly Func<Type, string> DEFAULT_DISCRIMINATOR_VALUE_FACTORY = type => type.GetAttribute<DiscriminatorAttribute>()?.Discriminator ?? type.Name;

        /// <summary>
        /// Add mapping for table-per-hierarchy.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="typeBuilder"></param>
        /// <param name="derivedTypes"></param>
        /// <returns></returns>
        public static EntityTypeBuilder<TEntity> AddTphMapping<TEntity>(this EntityTypeBuilder<TEntity> typeBuilder, params Type[] derivedTypes)
            where TEntity : class
        {
            // Uses both defaults, so the discriminator column is string-typed.
            return AddTphMapping(typeBuilder, DEFAULT_DISCRIMINATOR_VALUE_FACTORY, derivedTypes);
        }

        /// <summary>
        /// Add mapping for table-per-hierarchy.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TDiscriminator"></typeparam>
        /// <param name="typeBuilder"></param>
        /// <param name="discriminatorValueFactory"></param>
        /// <param name="derivedTypes"></param>
        /// <returns></returns>
        public static EntityTypeBuilder<TEntity> AddTphMapping<TEntity, TDiscriminator>(this EntityTypeBuilder<TEntity> typeBuilder,
            Func<Type, TDiscriminator> discriminatorValueFactory, params Type[] derivedTypes)
            where TEntity : class
        {
            // For example, an entity type named Measurement gets a discriminator column named
            // "MeasurementType".
            var discriminatorColumnName = $"{typeof(TEntity).Name}Type";
            AddTphMapping(typeBuilder, discriminatorColumnName, discriminatorValueFactory, derivedTypes);

            return typeBuilder;
        }

        /// <summary>
        /// Add mapping for table-per-hierarchy.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="typeBuilder"></param>
        /// <param name="discriminatorColumnName"></param>
        /// <param name="derivedTypes"></param>
        /// <returns></returns>
        public static EntityTypeBuilder<TEntity> AddTphMapping<TEntity>(this EntityTypeBuilder<TEntity> typeBuilder,
            string discriminatorColumnName, params Type[] derivedTypes)
            where TEntity : class
        {
            // Keeps the caller's column name and uses the attribute-or-class-name string value.
            return AddTphMapping(typeBuilder, discriminatorColumnName, DEFAULT_DISCRIMINATOR_VALUE_FACTORY, derivedTypes);
        }

        /// <summary>
        /// Add mapping for table-per-hierarchy.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TDiscriminator"></typeparam>
        /// <param name="typeBuilder"></param>
        /// <param name="discriminatorColumnName"></param>
        /// <param name="discriminatorValueFactory"></param>
        /// <param name="derivedTypes"></param>
        /// <returns></returns>
        public static EntityTypeBuilder<TEntity> AddTphMapping<TEntity, TDiscriminator>(this EntityTypeBuilder<TEntity> typeBuilder,
            string discriminatorColumnName, Func<Type, TDiscriminator> discriminatorValueFactory, params Type[] derivedTypes)
            where TEntity : class
        {
            // With an empty derivedTypes array, only the discriminator column is configured and no
            // values are mapped.
            var discriminatorBuilder = typeBuilder.HasDiscriminator<TDiscriminator>(discriminatorColumnName);
            foreach (var derivedType in derivedTypes)
            {
                // The factory runs once per derived type, and its result becomes the stored value
                // for that type's rows.
                var discriminatorValue = discriminatorValueFactory(derivedType);
                discriminatorBuilder = discriminatorBuilder.HasValue(derivedType, discriminatorValue);
            }

            // Returns the entity builder, not the discriminator builder, so further entity
            // configuration can be chained.
            return typeBuilder;
        }

        public static EntityTypeBuilder<T> ConfigureSyncChangeEntry<T>(this EntityTypeBuilder<T> entity)
            where T: SyncChangeEntryBase
        {
            // ChangeNo is the primary key, generated by the database on insert. ID is a separate
            // unique index, so a given ID can appear in only one row of the table.
            entity.HasKey(e => e.ChangeNo);
            entity.Property(e => e.ChangeNo).ValueGeneratedOnAdd();
            entity.HasIndex(e => e.ID).IsUnique();

            return entity;
        }
    }
}
