/*
 * Asset is an observable view model for a tracked item, holding its name, serial number, unique
 * code, type, photo id and enabled flag on top of the scope ids it inherits. AssetType is either
 * the object that was set or a lookup in Sensor.SUPPORTED_SENSOR_TYPES by AssetTypeId. FullName,
 * DisplayName and FullDisplayName are built from these values and are never stored. The
 * SendPropertyChanged override passes each change on to the properties built from it.
 */
using BraviTra.Core.Net;
using QualaNor.SensorTypes;
using Newtonsoft.Json;
using Sylenix.CS.Attributes;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BraviTra.Core.ViewModels.Server.Abstract {
  public abstract class Asset : ScopeManagedEntity {
    #region Variables

    string? name;
    string? serialNo;
    string? uniqueCode;
    AssetType? assetType;
    Guid? photoId;
    Guid sensorTypeId;
    bool isEnabled;

    #endregion

    #region Properties

    public string? Name { get => name; set => SetProperty(ref name, value); }

    [Display("Serial No.")]
    public string? SerialNo { get => serialNo; set => SetProperty(ref serialNo, value); }
    public string? UniqueCode { get => uniqueCode; set => SetProperty(ref uniqueCode, value); }

    [JsonIgnore]
    public AssetType AssetType { get => assetType ?? Sensor.SUPPORTED_SENSOR_TYPES.FirstOrDefault(m => m.ID == AssetTypeId)!; set => SetProperty(ref assetType, value); }
    public Guid AssetTypeId { get => sensorTypeId; set => SetProperty(ref sensorTypeId, value); }
    public Guid? PhotoId { get => photoId; set => SetProperty(ref photoId, value); }
    public bool IsEnabled { get => isEnabled; set => SetProperty(ref isEnabled, value); }

    /// <summary>
    /// UniqueCode wins over SerialNo. For example, a type named "T" with an empty UniqueCode and
    /// SerialNo "A12" gives "T/A12"; with no type the result is "/A12".
    /// </summary>
    public string FullName {
      get {
        if (!string.IsNullOrEmpty(UniqueCode)) {
          return AssetType?.Name + "/" + UniqueCode;
        } else {
          return AssetType?.Name + "/" + SerialNo;
        }
      }
    }
    public string DisplayName {
      get {
        if (!string.IsNullOrEmpty(Name)) {
          return Name;
        } else {
          return FullName;
        }
      }
    }
    public string FullDisplayName {
      get {
        if (!string.IsNullOrEmpty(Name)) {
          return $"{Name} ({FullName})";
        } else {
          return FullName;
        }
      }
    }

    #endregion

    #region Methods

    public override string ToString() => FullDisplayName;

    /// <summary>
    /// Changes pass along a chain: AssetTypeId raises AssetType, AssetType or SerialNo raises
    /// FullName, and FullName or Name raises DisplayName and FullDisplayName. The chain stops
    /// because no name raises itself.
    /// </summary>
    protected override void SendPropertyChanged([CallerMemberName] string propertyName = "") {
      base.SendPropertyChanged(propertyName);
      if (propertyName == nameof(AssetTypeId)) SendPropertyChanged(nameof(AssetType));
      if (propertyName == nameof(AssetType) || propertyName == nameof(SerialNo)) SendPropertyChanged(nameof(FullName));
      if (propertyName == nameof(FullName) || propertyName == nameof(Name)) { SendPropertyChanged(nameof(DisplayName)); SendPropertyChanged(nameof(FullDisplayName)); }
    }

    #endregion
  }
}
