/*
 * Builds one custom field definition for each entry of RoutineTestFieldSeedData.Fields, choosing
 * the definition subclass from the entry's type and copying its name, description and required
 * flag. Each definition gets a Guid hashed from the entry's key, so seeding the same entries again
 * produces the same IDs.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.CustomFields;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

public class CustomFieldDefinitionSeedProvider : DbEntitySeedProvider<CustomFieldDefinition>
{
    public override int GenerateCount => RoutineTestFieldSeedData.Fields.Count;

    public override IEnumerable<CustomFieldDefinition> Generate()
    {
        foreach (var field in RoutineTestFieldSeedData.Fields)
        {
            // Only Numeric carries a unit type name and only Option carries options; any other
            // type value falls through to a plain TextFieldDefinition.
            CustomFieldDefinition definition = field.Type switch
            {
                RoutineTestFieldType.Numeric => new NumericFieldDefinition { UnitTypeName = field.UnitTypeName },
                RoutineTestFieldType.Boolean => new BooleanFieldDefinition(),
                RoutineTestFieldType.DateOnly => new DateOnlyFieldDefinition(),
                RoutineTestFieldType.Option => new OptionFieldDefinition { Options = field.Options },
                _ => new TextFieldDefinition()
            };

            definition.ID = CreateDeterministicId(field.Key);
            definition.Name = field.Name;
            definition.Description = field.Description;
            definition.IsRequired = field.IsRequired;

            yield return definition;
        }
    }

    public static Guid CreateDeterministicId(string key)
    {
        // The class-name prefix makes the same key hashed under another prefix give a different
        // Guid; the 32-byte SHA-256 digest is cut to its first 16 bytes, the size a Guid takes.
        var bytes = SHA256.HashData(Encoding.UTF8.GetBytes($"{nameof(CustomFieldDefinitionSeedProvider)}|{key}"));
        return new Guid(bytes.AsSpan(0, 16));
    }
}
