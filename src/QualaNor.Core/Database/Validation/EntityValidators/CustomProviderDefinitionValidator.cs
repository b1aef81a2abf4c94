/*
 * Checks each added or modified custom provider definition and throws a ValidationException with
 * localized text at the first rule that fails. Rules run in a fixed order: endpoint use when
 * disabling, the name and its clash with registered providers, JSON, sensor type, poll interval,
 * then Modbus-specific content. For Modbus, the raw JSON is walked first so that bad enum strings
 * are reported with the list of allowed names. It is then deserialized and each register mapping
 * is matched by reflection against the sensor type's measurement class. JSON syntax errors from
 * either step become a ValidationException carrying a 1-based line and byte position.
 */
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Core.Services;
using QualaNor.Providers.Custom;
using QualaNor.Providers.Custom.Modbus;
using QualaNor.SensorTypes;
using System.Linq.Expressions;
using System.Text.Json;

namespace QualaNor.Core.Database.Validation.EntityValidators;

public class CustomProviderDefinitionValidator : EntityValidator<CustomProviderDefinition>
{
    /// <summary>
    /// Source of the registered providers, used to detect a name that another provider already
    /// holds.
    /// </summary>
    private readonly IProviderAccessor providerAccessor;
    /// <summary>
    /// Used to find the sensor type whose measurement type the Modbus register mappings must
    /// target.
    /// </summary>
    private readonly ISensorTypeAccessor sensorTypeAccessor;

    public CustomProviderDefinitionValidator(IProviderAccessor providerAccessor, ISensorTypeAccessor sensorTypeAccessor)
    {
        this.providerAccessor = providerAccessor;
        this.sensorTypeAccessor = sensorTypeAccessor;
    }

    /// <summary>
    /// Only the first failure is reported, because the method throws as soon as a rule fails and
    /// any entries after it are not checked.
    /// </summary>
    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Deleted and unchanged entries are skipped, so removing a definition never runs these
        // rules.
        foreach (var customProviderDefinitionEntry in validationRequest.Entries.Where(m => (m.State == EntityState.Added || m.IsModified()) && m.Entity is CustomProviderDefinition))
        {
            var customProviderDefinition = (CustomProviderDefinition)customProviderDefinitionEntry.Entity;

            if (!customProviderDefinition.IsEnabled)
            {
                // Disabling is refused while any inbound endpoint still names this provider;
                // enabled definitions skip this query.
                if (dbContext.InboundEndpoints.Any(m => m.ProviderName == customProviderDefinition.Name))
                {
                    throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_CannotDisableWithExistingEndpoint);
                }
            }

            if (string.IsNullOrWhiteSpace(customProviderDefinition.Name))
            {
                throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_NameRequired);
            }

            // A name collision is case-insensitive here: "modbus1" and "Modbus1" count as the same
            // provider.
            var providerCountWithName = providerAccessor.Providers.Count(m => string.Equals(m.Name, customProviderDefinition.Name, StringComparison.OrdinalIgnoreCase));
            // This query reads the stored row rather than pending changes, so it is true only when
            // the definition was already saved enabled under this name (compared upper-cased),
            // i.e. it is probably its own registration.
            var duplicateNameIsThisProvider = dbContext.CustomProviderDefinitions.Any(m => m.ID == customProviderDefinition.ID && m.IsEnabled == true && (m.Name.ToUpper() == customProviderDefinition.Name.ToUpper()));
            // Count 0 passes; count 1 passes only if that one match is this stored definition;
            // count 2 or more always fails. For example, renaming a definition to "Alpha" while
            // another provider is "Alpha" gives count 1 with no stored match, so it throws.
            if (providerCountWithName > 0 && (providerCountWithName > 1 || duplicateNameIsThisProvider == false))
            {
                throw new ValidationException(string.Format(LocalizedText.CustomProviderDefinition_Exception_ProviderAlreadyRegistered, customProviderDefinition.Name));
            }

            if (string.IsNullOrWhiteSpace(customProviderDefinition.Json))
            {
                throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_JsonRequired);
            }

            if (customProviderDefinition.SensorTypeId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_SensorTypeIdRequired);
            }

            // The sensor type can be set freely on insert but is fixed afterwards, since the
            // mappings are validated against that type's measurement class.
            if (customProviderDefinitionEntry.State == EntityState.Modified)
            {
                if (customProviderDefinitionEntry.Property("SensorTypeId").IsModified)
                {
                    throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_SensorTypeIdCannotBeChanged);
                }
            }

            // Zero and negative intervals are both rejected.
            if (customProviderDefinition.PollInterval <= TimeSpan.Zero)
            {
                throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_PollIntervalMustBeGreaterThanZero);
            }

            if (string.IsNullOrWhiteSpace(customProviderDefinition.Json))
            {
                throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_JsonRequired);
            }

            // Only JsonException is converted here; other failures, such as the lookup in Single
            // below, propagate unchanged.
            try
            {
                // Only Modbus definitions get content checks; other provider types pass with just
                // the checks above.
                switch (customProviderDefinition.CustomProviderType)
                {
                    case CustomProviderType.Modbus:
                        // A syntax error throws JsonException here, before any enum check, and is
                        // reported through the catch below.
                        using (var jsonDocument = JsonDocument.Parse(customProviderDefinition.Json))
                        {
                            // A non-object root such as the literal null skips the enum checks and
                            // is handled by deserialization below, where null yields the
                            // ModbusConfigurationNull error.
                            if (jsonDocument.RootElement.ValueKind == JsonValueKind.Object)
                            {
                                // Validate the various JSON values
                                ValidateEnum<ModbusProtocol>(jsonDocument.RootElement, nameof(ModbusProviderJsonConfiguration.Protocol));
                            }

                            if (jsonDocument.RootElement.ValueKind == JsonValueKind.Object)
                            {
                                // Mappings that are missing or not an array are left to the null
                                // and empty checks after deserialization, and non-object elements
                                // are skipped here.
                                if (jsonDocument.RootElement.TryGetProperty(nameof(ModbusProviderJsonConfiguration.RegisterMappings), out var registersJson) && registersJson.ValueKind == JsonValueKind.Array)
                                {
                                    foreach (var registerJsonElement in registersJson.EnumerateArray())
                                    {
                                        if (registerJsonElement.ValueKind == JsonValueKind.Object)
                                        {
                                            ValidateEnum<ModbusRegisterType>(registerJsonElement, nameof(ModbusRegisterMapping.RegisterType));
                                            ValidateEnum<ModbusDataType>(registerJsonElement, nameof(ModbusRegisterMapping.DataType));
                                            ValidateEnum<ModbusWordOrder>(registerJsonElement, nameof(ModbusRegisterMapping.WordOrder));
                                            ValidateEnum<ModbusByteOrder>(registerJsonElement, nameof(ModbusRegisterMapping.ByteOrder));
                                        }
                                    }
                                }
                            }
                        }

                        var configuration = JsonSerializer.Deserialize<ModbusProviderJsonConfiguration>(customProviderDefinition.Json);
                        if (configuration == null)
                        {
                            throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_ModbusConfigurationNull);
                        }

                        if (configuration.RegisterMappings == null)
                        {
                            throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_ModbusRegisterMappingsRequired);
                        }

                        if (!configuration.RegisterMappings.Any())
                        {
                            throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_ModbusRegisterMappingsCannotBeEmpty);
                        }

                        if (configuration.RegisterMappings.Any(m => m == null))
                        {
                            throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_ModbusRegisterMappingsCannotContainNull);
                        }

                        // Only the upper bound is checked, so 15 passes and 16 fails.
                        if (configuration.RegisterMappings.Any(m => m.BitIndex > 15))
                        {
                            throw new ValidationException(LocalizedText.CustomProviderDefinition_Exception_ModbusBitIndexMustBeBetweenZeroAndFifteen);
                        }

                        // Single throws if the sensor type ID matches no sensor type or more than
                        // one.
                        var sensorType = sensorTypeAccessor.SensorTypes.Single(m => m.ID == customProviderDefinition.SensorTypeId);
                        foreach (var registerMapping in configuration.RegisterMappings)
                        {
                            // Serial No / Number is special because it is currently mandated,
                            //  is handled separately, and DOES NOT require a corresponding
                            //  mapping in the Sensor Type (i.e. this will throw in such instances).
                            // As with all of this stuff if the requirement change the requirement we can adjust that logic/validation.
                            if (!string.Equals(registerMapping.MeasurementPropertyName, "SerialNo", StringComparison.OrdinalIgnoreCase) &&
                                !string.Equals(registerMapping.MeasurementPropertyName, "SerialNumber", StringComparison.OrdinalIgnoreCase))
                            {
                                // A blank property name is treated as not found rather than passed
                                // to GetProperty.
                                var measurementTypePropertyInfo = string.IsNullOrWhiteSpace(registerMapping.MeasurementPropertyName) ? null : sensorType.MeasurementType.GetProperty(registerMapping.MeasurementPropertyName);

                                if (measurementTypePropertyInfo == null)
                                {
                                    throw new ValidationException(string.Format(QualaNor.Providers.Custom.Resources.LocalizedText.ModbusMeasurementMapper_UnableToFindMeasurementProperty, registerMapping.MeasurementPropertyName));
                                }
                                else if (!measurementTypePropertyInfo.CanWrite)
                                {
                                    throw new ValidationException(string.Format(QualaNor.Providers.Custom.Resources.LocalizedText.ModbusMeasurementMapper_MeasurementPropertyCannotBeWrittenTo, registerMapping.MeasurementPropertyName, sensorType.MeasurementType.FullName));
                                }
                            }
                        }
                        break;
                }
            }
            catch (JsonException e)
            {
                throw new ValidationException(string.Format(LocalizedText.CustomProviderDefinition_Exception_InvalidJson, e.LineNumber + 1, e.BytePositionInLine + 1));
            }
        }
    }

    /// <summary>
    /// A missing property passes, since the setting is optional at this level; a present one must
    /// be a JSON string naming a defined member, matched case-insensitively.
    /// </summary>
    private static void ValidateEnum<TEnum>(JsonElement json, string propertyName)
        where TEnum : struct, Enum
    {
        if (json.TryGetProperty(propertyName, out var jsonProperty))
        {
            // IsDefined is needed because Enum.TryParse also accepts numeric strings: "7" parses
            // even when no member has value 7. A JSON number such as 1 fails the ValueKind test,
            // and its raw text "1" appears in the message.
            if (jsonProperty.ValueKind != JsonValueKind.String || !Enum.TryParse<TEnum>(jsonProperty.GetString(), ignoreCase: true, out var enumValue) || !Enum.IsDefined(enumValue))
            {
                throw new ValidationException(string.Format(LocalizedText.CustomProviderDefinition_Exception_InvalidJsonEnumValue, propertyName, jsonProperty.ValueKind == JsonValueKind.String ? jsonProperty.GetString() : jsonProperty.GetRawText(), string.Join(", ", Enum.GetNames<TEnum>())));
            }
        }
    }
}
