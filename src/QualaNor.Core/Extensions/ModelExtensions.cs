/*
 * Wraps EF Core's FindEntityType so a caller can choose between getting null and getting an
 * exception when the type is not in the model.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;

namespace QualaNor.Core.Extensions
{
    public static class ModelExtensions
    {
        public static IEntityType FindEntityType(this IModel model, Type type, bool throwIfNotFound)
        {
            var entityType = model.FindEntityType(type);

            if (throwIfNotFound && entityType == null)
            {
                // The message names the type's full name; with throwIfNotFound false, null is
                // returned instead.
                throw new NullReferenceException("Unable to find an entity type for '" + type.FullName + "'.");
            }

            return entityType;
        }
    }
}
