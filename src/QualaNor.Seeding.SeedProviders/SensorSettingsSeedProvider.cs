/*
 * Builds seed SensorSettings records, one instance per alarm set name for each sensor type that
 * has a settings class, so two per type in all. Each instance gets a hash-derived Guid and a group
 * name. ApplyBaselineAlarmValues then fills every alarm-like numeric property that is not already
 * positive with a default picked from its name. For the second set, ApplyConservativeProfile
 * scales those same properties to 80%, so it must run after the baseline pass.
 * ShouldAdjustProperty is the shared filter deciding which properties both passes touch.
 */
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using QualaNor.Core.Authentication;
using QualaNor.Observable.Models;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Classes;

namespace QualaNor.Seeding.SeedProviders;

public class SensorSettingsSeedProvider : DbEntitySeedProvider<SensorSettings>
{
  /// <summary>
  /// Index order matters: Generate applies the conservative scaling only at index 1, and
  /// CreateDeterministicId hashes the index, so reordering or inserting names changes which set is
  /// scaled and every resulting ID.
  /// </summary>
  private static readonly string[] AlarmSetNames = ["Standard Alarms", "Conservative Alarms"];
  /// <summary>
  /// A property is adjusted only if its name contains one of these, compared case-insensitively,
  /// and none of ExcludedPropertyKeywords; e.g. "BatteryWarningLevel" matches "Warning" but is
  /// dropped for "Battery".
  /// </summary>
  private static readonly string[] IncludedPropertyKeywords =
    ["Alarm", "Threshold", "Limit", "Warn", "Warning", "Dose", "Rate", "Count", "Level"];
  private static readonly string[] ExcludedPropertyKeywords =
    ["Battery", "Timeout", "Interval", "Baud", "Control", "Window", "ReadTime", "Transmit", "Comms", "Test", "Loadtest", "Chirp", "Randomise", "Randomize"];

  private readonly SensorType[] sensorTypes;

  public SensorSettingsSeedProvider(ISensorTypeAccessor sensorTypeAccessor, ILicenseHelper? licenseHelper = null)
  {
    // Only types with a settings class are kept, and sorting by ID makes the output order repeat
    // between runs; a null license helper passes a null license to the accessor.
    this.sensorTypes = sensorTypeAccessor.GetSeededSensorTypes(licenseHelper?.GetLicense())
      .Where(sensorType => sensorType.HasSettings && sensorType.SettingsType != null)
      .OrderBy(sensorType => sensorType.ID)
      .ToArray();
  }

  /// <summary>
  /// Matches what Generate yields, e.g. 5 qualifying sensor types give 10 settings.
  /// </summary>
  public override int GenerateCount => this.sensorTypes.Length * AlarmSetNames.Length;

  public static int AlarmSetCount => AlarmSetNames.Length;

  public override IEnumerable<SensorSettings> Generate()
  {
    var sensorSettings = new List<SensorSettings>(this.GenerateCount);

    foreach (var sensorType in this.sensorTypes)
    {
      for (var alarmSetIndex = 0; alarmSetIndex < AlarmSetNames.Length; alarmSetIndex++)
      {
        // The settings type needs a public parameterless constructor; a type that is not a
        // SensorSettings yields null through as and is reported by the throw below.
        var settings = Activator.CreateInstance(sensorType.SettingsType!) as SensorSettings;

        if (settings == null)
        {
          throw new InvalidOperationException($"Unable to instantiate sensor settings for '{sensorType.DisplayName}'.");
        }

        settings.ID = CreateDeterministicId(sensorType, alarmSetIndex);
        settings.GroupName = $"{sensorType.DisplayName} {AlarmSetNames[alarmSetIndex]}";

        // Runs for both sets so the conservative pass scales baseline values rather than zeros,
        // which it would leave unchanged.
        this.ApplyBaselineAlarmValues(sensorType, settings);

        if (alarmSetIndex == 1)
        {
          this.ApplyConservativeProfile(sensorType, settings);
        }

        sensorSettings.Add(settings);
      }
    }

    return sensorSettings;
  }

  /// <summary>
  /// Hashes "SensorSettingsSeedProvider|{type ID}|{index}" with SHA-256 and keeps the first 16
  /// bytes, so the same sensor type and set index give the same Guid on every run.
  /// </summary>
  public static Guid CreateDeterministicId(SensorType sensorType, int alarmSetIndex)
  {
    var input = $"{nameof(SensorSettingsSeedProvider)}|{sensorType.ID:D}|{alarmSetIndex}";
    var hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));
    var guidBytes = new byte[16];

    Array.Copy(hash, guidBytes, guidBytes.Length);

    return new Guid(guidBytes);
  }

  private void ApplyConservativeProfile(SensorType sensorType, SensorSettings sensorSettings)
  {
    // Distinct keeps a property listed more than once from being scaled twice, e.g. 5 to 4 and
    // then to 3.
    var alarmProperties = sensorType.SettingsProperties
      .Select(m => m.PropertyInfo)
      .Distinct();

    foreach (var property in alarmProperties)
    {
      if (!ShouldAdjustProperty(property))
      {
        continue;
      }

      var currentValue = property.GetValue(sensorSettings);

      // An empty nullable property is left empty, since TryGetConservativeValue needs a non-null
      // value to unbox.
      if (currentValue == null)
      {
        continue;
      }

      if (TryGetConservativeValue(property.PropertyType, currentValue, out var adjustedValue))
      {
        property.SetValue(sensorSettings, adjustedValue);
      }
    }
  }

  private void ApplyBaselineAlarmValues(SensorType sensorType, SensorSettings sensorSettings)
  {
    var alarmProperties = sensorType.SettingsProperties
      .Select(m => m.PropertyInfo)
      .Distinct();

    foreach (var property in alarmProperties)
    {
      if (!ShouldAdjustProperty(property))
      {
        continue;
      }

      var currentValue = property.GetValue(sensorSettings);

      // Positive values from the settings class defaults are kept; null, zero and negative values
      // are replaced.
      if (HasPositiveNumericValue(property.PropertyType, currentValue))
      {
        continue;
      }

      property.SetValue(sensorSettings, CreateBaselineValue(property));
    }
  }

  private static bool ShouldAdjustProperty(PropertyInfo property)
  {
    // Indexers are excluded because GetValue and SetValue are called without index arguments.
    if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length != 0)
    {
      return false;
    }

    if (!IncludedPropertyKeywords.Any(keyword => property.Name.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
    {
      return false;
    }

    if (ExcludedPropertyKeywords.Any(keyword => property.Name.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
    {
      return false;
    }

    // Nullable numeric properties such as int? are unwrapped so they qualify like their plain
    // types.
    var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

    return propertyType == typeof(byte)
      || propertyType == typeof(short)
      || propertyType == typeof(int)
      || propertyType == typeof(long)
      || propertyType == typeof(float)
      || propertyType == typeof(double)
      || propertyType == typeof(decimal);
  }

  private static bool HasPositiveNumericValue(Type propertyType, object? currentValue)
  {
    if (currentValue == null)
    {
      return false;
    }

    // A non-null int? is boxed as int, so unboxing to the underlying type also works for nullable
    // properties.
    var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

    if (underlyingType == typeof(byte))
    {
      return (byte)currentValue > 0;
    }

    if (underlyingType == typeof(short))
    {
      return (short)currentValue > 0;
    }

    if (underlyingType == typeof(int))
    {
      return (int)currentValue > 0;
    }

    if (underlyingType == typeof(long))
    {
      return (long)currentValue > 0;
    }

    if (underlyingType == typeof(float))
    {
      return (float)currentValue > 0f;
    }

    if (underlyingType == typeof(double))
    {
      return (double)currentValue > 0d;
    }

    return underlyingType == typeof(decimal) && (decimal)currentValue > 0m;
  }

  private static object CreateBaselineValue(PropertyInfo property)
  {
    var propertyName = property.Name;
    var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
    // The first matching keyword wins: "Count" is tested first, so "CountRateAlarm" gets 100, and
    // "DoseRate" comes before "Rate" and "Dose" because a name containing it contains both.
    var decimalValue = propertyName.Contains("Count", StringComparison.OrdinalIgnoreCase)
      ? 100m
      : propertyName.Contains("DoseRate", StringComparison.OrdinalIgnoreCase)
        ? 2.5m
        : propertyName.Contains("Rate", StringComparison.OrdinalIgnoreCase)
          ? 5m
          : propertyName.Contains("Dose", StringComparison.OrdinalIgnoreCase)
            ? 10m
            : propertyName.Contains("Level", StringComparison.OrdinalIgnoreCase)
              ? 1m
              : propertyName.Contains("Threshold", StringComparison.OrdinalIgnoreCase)
                ? 1m
                : propertyName.Contains("Limit", StringComparison.OrdinalIgnoreCase)
                  ? 1m
                  : 1m;

    if (propertyType == typeof(byte))
    {
      // Integer types round away from zero, so 2.5 for a DoseRate property becomes 3; byte and
      // short are clamped to their range before the cast.
      return (byte)Math.Clamp(decimal.ToInt32(decimal.Round(decimalValue, 0, MidpointRounding.AwayFromZero)), byte.MinValue, byte.MaxValue);
    }

    if (propertyType == typeof(short))
    {
      return (short)Math.Clamp(decimal.ToInt32(decimal.Round(decimalValue, 0, MidpointRounding.AwayFromZero)), short.MinValue, short.MaxValue);
    }

    if (propertyType == typeof(int))
    {
      return decimal.ToInt32(decimal.Round(decimalValue, 0, MidpointRounding.AwayFromZero));
    }

    if (propertyType == typeof(long))
    {
      return decimal.ToInt64(decimal.Round(decimalValue, 0, MidpointRounding.AwayFromZero));
    }

    if (propertyType == typeof(float))
    {
      return (float)decimalValue;
    }

    if (propertyType == typeof(double))
    {
      return (double)decimalValue;
    }

    if (propertyType == typeof(decimal))
    {
      return decimalValue;
    }

    throw new InvalidOperationException($"Unsupported settings property type '{propertyType.Name}' for '{property.Name}'.");
  }

  /// <summary>
  /// Scales a positive value by 0.8 and leaves zero or negative values as they are; returns false
  /// only for a type outside the seven numeric types.
  /// </summary>
  private static bool TryGetConservativeValue(Type propertyType, object currentValue, out object? adjustedValue)
  {
    adjustedValue = null;

    var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

    if (underlyingType == typeof(byte))
    {
      var value = (byte)currentValue;
      // Integer results round away from zero and are held at no less than 1: 1 gives 0.8, which
      // rounds to 1; 3 gives 2.4, which becomes 2.
      adjustedValue = value > 0
        ? (byte)Math.Max(1, Math.Round(value * 0.8d, MidpointRounding.AwayFromZero))
        : value;

      return true;
    }

    if (underlyingType == typeof(short))
    {
      var value = (short)currentValue;
      adjustedValue = value > 0
        ? (short)Math.Max(1, Math.Round(value * 0.8d, MidpointRounding.AwayFromZero))
        : value;

      return true;
    }

    if (underlyingType == typeof(int))
    {
      var value = (int)currentValue;
      adjustedValue = value > 0
        ? Math.Max(1, (int)Math.Round(value * 0.8d, MidpointRounding.AwayFromZero))
        : value;

      return true;
    }

    if (underlyingType == typeof(long))
    {
      var value = (long)currentValue;
      adjustedValue = value > 0
        ? Math.Max(1L, (long)Math.Round(value * 0.8d, MidpointRounding.AwayFromZero))
        : value;

      return true;
    }

    if (underlyingType == typeof(float))
    {
      var value = (float)currentValue;
      // Floating and decimal results are rounded to three decimals, e.g. 2.5 becomes 2.0 and
      // 1.2345 becomes 0.988.
      adjustedValue = value > 0f
        ? (float)Math.Round(value * 0.8f, 3, MidpointRounding.AwayFromZero)
        : value;

      return true;
    }

    if (underlyingType == typeof(double))
    {
      var value = (double)currentValue;
      adjustedValue = value > 0d
        ? Math.Round(value * 0.8d, 3, MidpointRounding.AwayFromZero)
        : value;

      return true;
    }

    if (underlyingType == typeof(decimal))
    {
      var value = (decimal)currentValue;
      adjustedValue = value > 0m
        ? Math.Round(value * 0.8m, 3, MidpointRounding.AwayFromZero)
        : value;

      return true;
    }

    return false;
  }
}
