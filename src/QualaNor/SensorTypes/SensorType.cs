using System;
using System.Linq;
using System.Reflection;
using Sylenix;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Observable.Validation;
using Sylenix.Reflection;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
  /// <summary>
  /// Implements the base class for all <see cref="VirtualAssetType"/> definitions that invoke actions against QualaNor-enabled physical sensors.
  /// </summary>
  /// <remarks>Tracks things like settings, measurements, and results, where applicable.</remarks>
  [JSViewModel]
  [Display("SensorType", typeof(LocalizedText))]
  [CollectionDisplay("SensorTypes", typeof(LocalizedText))]
  public class SensorType : AssetType
  {
    /// <summary>
    /// The unlocalized name of the measurement type.
    /// </summary>
    [Display("SensorType_MeasurementTypeName", typeof(LocalizedText))]
    public string MeasurementTypeName { get; set; }

    /// <summary>
    /// Whether or not the Sensor Type has been assigned a <see cref="MeasurementType"/>.
    /// </summary>
    [Display("SensorType_IsTelemetrySupported", typeof(LocalizedText))]
    public bool IsTelemetrySupported => MeasurementType != null;

    /// <summary>
    /// Gets or sets the <see cref="Type"/> of <see cref="Measurement"/> that this <see cref="SensorType"/> maps to, if any.
    /// </summary>
    [JsonIgnore]
    [Display("SensorType_MeasurementType", typeof(LocalizedText))]
    public Type MeasurementType
    {
      // Resolves only through the static cache, so a name that arrived by deserialization returns
      // null until some instance in this process has assigned the matching Type through the
      // setter.
      get { return GetTypeFromCache(MeasurementTypeName); }
      set
      {
        // The Type is cached before the name is stored, so the getter can resolve the name as soon
        // as this setter returns; assigning null clears the name and leaves the cache as it is.
        AddTypeToCache(value);
        MeasurementTypeName = value?.FullName;
      }
    }

    /// <summary>
    /// The unlocalized name of the base sensor type.
    /// </summary>
    [Display("SensorType_TypeName", typeof(LocalizedText))]
    public virtual string TypeName { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="Type"/> of <see cref="BaseSensor"/> that this <see cref="SensorType"/> maps to.
    /// </summary>
    [JsonIgnore]
    [Display("SensorType_Type", typeof(LocalizedText))]
    public virtual Type Type
    {
      // Like MeasurementType, this reads only the cache, so a TypeName loaded from JSON resolves
      // to null until the same Type has been set on some instance.
      get { return GetTypeFromCache(TypeName); }
      set
      {
        AddTypeToCache(value);
        TypeName = value?.FullName;
      }
    }

    /// <summary>
    /// The <see cref="Type"/> of <see cref="IResults"/> that this <see cref="SensorType"/> maps to, if any.
    /// </summary>
    [Display("SensorType_ResultsType", typeof(LocalizedText))]
    public Type ResultsType
    {
      // When Type resolves to null this dereferences it and throws rather than returning null;
      // when several ResultsType attributes are present, only the first one counts.
      get { return Type.GetTypeInfo().GetAttributes<ResultsTypeAttribute>().Select(m => m.ResultsType).FirstOrDefault(); }
    }

    /// <summary>
    /// The <see cref="Type"/> of <see cref="ISensorSettings"/> that this <see cref="SensorType"/> uses for its settings, if any.
    /// </summary>
    [Display("SensorType_SettingsType", typeof(LocalizedText))]
    public Type SettingsType
    {
      // Has the same null-Type behaviour as ResultsType; only the first SettingsType attribute is
      // read.
      get { return Type.GetTypeInfo().GetAttributes<SettingsTypeAttribute>().Select(m => m.SettingsType).FirstOrDefault(); }
    }

    /// <summary>
    /// Gets an array of <see cref="MeasurementPropertyInfo"/> instances for each property of the <see cref="MeasurementType"/>, if any.
    /// </summary>
    [Display("SensorType_MeasurementProperties", typeof(LocalizedText))]
    public MeasurementPropertyInfo[] MeasurementProperties
    {
      get { return MeasurementPropertyInfo.GetPropertiesForType(MeasurementType); }
    }

    /// <summary>
    /// Gets an array of <see cref="MeasurementPropertyInfo"/> instances for each property of the <see cref="ResultsType"/>, if any.
    /// </summary>
    [Display("SensorType_ResultProperties", typeof(LocalizedText))]
    public MeasurementPropertyInfo[] ResultProperties
    {
      get { return MeasurementPropertyInfo.GetPropertiesForType(ResultsType); }
    }

    /// <summary>
    /// Gets an array of <see cref="MeasurementPropertyInfo"/> instances for each property of the <see cref="SettingsType"/>, if any.
    /// </summary>
    [Display("SensorType_SettingsProperties", typeof(LocalizedText))]
    public MeasurementPropertyInfo[] SettingsProperties
    {
      // Unlike the measurement and results lists, this passes typeof(SensorSettings) as a second
      // argument, so settings properties are gathered differently from the other two.
      get { return MeasurementPropertyInfo.GetPropertiesForType(SettingsType, typeof(SensorSettings)); }
    }

    /// <summary>
    /// Whether or not the Sensor Type has <see cref="ISensorSettings"/>.
    /// </summary>
    [Display("SensorType_HasSettings", typeof(LocalizedText))]
    public bool HasSettings
    {
      // Goes through SettingsType, so this throws instead of returning false when Type does not
      // resolve.
      get { return SettingsType != null; }
    }

    /// <summary>
    /// Whether or not the Sensor Type has <see cref="IResults"/>.
    /// Used in Virtual Assets.
    /// </summary>
    [Display("SensorType_HasResults", typeof(LocalizedText))]
    public bool HasResults
    {
      get { return ResultsType != null; }
    }

    /// <summary>
    /// Whether or not the Sensor Type will have its telemetry automatically trimmed or only on command.
    /// </summary>
    [Display("SensorType_IsAutoTrimEnabled", typeof(LocalizedText))]
    public bool IsAutoTrimEnabled { get; set; }

    #region overrides

    /// <summary>
    /// Runs the base checks first, so any failure there is reported before the missing type name.
    /// </summary>
    public override void Validate()
    {
      base.Validate();

      // Rejects whitespace as well as null or empty; only the name is checked, not whether it
      // resolves through the cache.
      if (string.IsNullOrWhiteSpace(this.TypeName))
      {
        throw new ValidationException(Resources.LocalizedText.AssetType_Exception_TypeNameRequired);
      }
    }

    #endregion

    // simple cache used so that we don't have to keep ICacheManager as a reference - it would not be JSON-friendly
    private static readonly ThreadSafeDictionary<string, Type> typeCache = new ThreadSafeDictionary<string, Type>();

    /// <summary>
    /// Returns null for a null or empty name and for a name that was never added; it never loads a
    /// type by reflection.
    /// </summary>
    private static Type GetTypeFromCache(string typeName)
    {
      if (String.IsNullOrEmpty(typeName) || !typeCache.TryGetValue(typeName, out Type type))
      {
        return null;
      }

      return type;
    }

    /// <summary>
    /// Keyed by FullName, so the first Type added under a given name is kept and later ones are
    /// ignored. The contains-then-add pair is two separate calls, so two threads could both pass
    /// the check.
    /// </summary>
    private static void AddTypeToCache(Type type)
    {
      if (type != null && !typeCache.ContainsKey(type.FullName))
      {
        typeCache.Add(type.FullName, type);
      }
    }
  }
}
