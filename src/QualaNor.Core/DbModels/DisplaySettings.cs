/*
 * Holds one row of display and behaviour settings: unit names, feature flags, brightness and
 * telemetry options, and a list of display property settings. The DomainId, CustomerId, FacilityId
 * and TokenId columns set the row's scope. GetDisplaySettings loads every live row of the caller's
 * domain and picks the most specific one that matches the caller. GetDisplayUnit turns a
 * property's unit attributes into a Unit through these settings. Validate checks the brightness
 * ranges. AddMapping stores the display property list as JSON text in its own column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Authentication;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Display and behaviour settings of one scope (domain, customer or facility, or one access token).
/// The most specific row for a caller applies; without any row the defaults apply.
/// </summary>
[JSViewModel]
public class DisplaySettings : DbEntity, IScopeManagedEntity, IValidatableEntity, IBraviTraSettings<DisplayPropertyConfig>
{
    /// <summary>
    /// Only DomainId is required. A row whose CustomerId, FacilityId and TokenId are all null
    /// applies to the whole domain; the lookup methods below match on these four columns.
    /// </summary>
    public Guid DomainId { get; set; }
    public Guid? CustomerId { get; set; }
    [JsonIgnore]
    public virtual Customer Customer { get; set; }
    public Guid? FacilityId { get; set; }
    [JsonIgnore]
    public virtual Facility Facility { get; set; }
    /// <summary>
    /// A row with a TokenId is used only for a caller with Token access whose Id equals it.
    /// </summary>
    public Guid? TokenId { get; set; }
    [JsonIgnore]
    public virtual AccessToken Token { get; set; }

    public string TemperatureUnit { get; set; }
    public string DoseUnit { get; set; }
    public string DoseRateUnit { get; set; }
    public string ExposureRateUnit { get; set; }
    public string RadioactivityUnit { get; set; }
    public string CountRateUnit { get; set; }
    public string FlowRateUnit { get; set; }
    public string VolumeUnit { get; set; }
    public string RadioactivityConcentrationUnit { get; set; }

    public bool IsPinEntryEnabled { get; set; }
    public bool IsLogScaleEnabled { get; set; }
    public bool IsSparklineEnabled { get; set; }
    public bool IsShowUserNameEnabled { get; set; }
    public bool IsEpdBeepEnabled { get; set; }
    public bool IsTelemetryForwardingEnabled { get; set; }
    public bool IsDemoModeEnabled { get; set; }
    public bool IsLightControlEnabled { get; set; }
    public bool PlaySoundOnAlarm { get; set; }
    public bool IsMappingEnabled { get; set; }
    public bool IsInstrumentCreationDuringIssueEnabled { get; set; }
    public bool IsTaskCreationDuringIssueEnabled { get; set; }
    public bool IsAnonymousIssueEnabled { get; set; }
    public bool IsAllowMultipleIssueEnabled { get; set; }
    /// <summary>
    /// This flag is the only one that starts as true. The default settings made by
    /// GetDisplaySettings therefore allow general-use issue.
    /// </summary>
    public bool IsIssueForGeneralUseEnabled { get; set; } = true;
    public bool IsUserEntryRequiredOnReturn { get; set; }
    public bool IsUserDOBRequired { get; set; }
    public bool IsClientUserCreationEnabled { get; set; }
    public bool IsExactMatchSearchingEnabled { get; set; }

    [Display(nameof(LocalizedText.DisplaySettings_IsUniqueActivityCodeRequired), typeof(LocalizedText))]
    public bool IsUniqueActivityCodeRequired { get; set; }

    [Display(nameof(LocalizedText.DisplaySettings_IsUniqueUserNumberRequired), typeof(LocalizedText))]
    public bool IsUniqueUserNumberRequired { get; set; }

    public TimeSpan? TelemetryTimeout { get; set; }
    public string SupervisorPin { get; set; }
    public bool IsBrightnessControlEnabled { get; set; }
    /// <summary>
    /// These percentages are checked only while IsBrightnessControlEnabled is set.
    /// </summary>
    public int DisplayBrightnessPercent { get; set; }
    public int DisplayIdleBrightnessPercent { get; set; }
    public TimeSpan? DisplayIdleTimeout { get; set; }
    public TelemetryFilterMode TelemetryFilterMode { get; set; }
    public int TelemetrySignalStrengthFilter { get; set; }

    /// <summary>
    /// Not stored: exported CSV files use the invariant culture and the account's time zone.
    /// </summary>
    [NotMapped]
    public string CultureName { get; set; } = CultureInfo.InvariantCulture.Name;
    [NotMapped]
    public bool UseOriginalTimeZoneForExportedCsv { get; set; }

    /// <summary>
    /// Holds the raw JSON behind DisplayProperties. AddMapping stores it in the DisplayProperties
    /// column, and JsonIgnore leaves it out of serialised output.
    /// </summary>
    [JsonIgnore]
    public string displayPropertiesJson { get; set; }

    [NotMapped]
    public IReadOnlyCollection<DisplayPropertyConfig> DisplayProperties
    {
        // Each read deserialises a new array, so changing an item changes nothing stored: assign
        // the whole collection to keep a change. Null JSON reads as an empty array, and assigning
        // null stores null.
        get => displayPropertiesJson == null ? Array.Empty<DisplayPropertyConfig>() : JsonConvert.DeserializeObject<DisplayPropertyConfig[]>(displayPropertiesJson);
        set => displayPropertiesJson = value == null ? null : JsonConvert.SerializeObject(value);
    }

    public void Validate()
    {
        // The active brightness must be between 30 and 100 inclusive: 25 throws when control is
        // on, while with control off any value passes, even 0.
        if (IsBrightnessControlEnabled && (DisplayBrightnessPercent < 30 || DisplayBrightnessPercent > 100))
            throw new ValidationException(LocalizedText.DisplaySettings_Exception_DisplayBrightnessPercentOutOfRange);
        // The idle brightness may go down to 10; the code does not compare it with the active
        // brightness.
        if (IsBrightnessControlEnabled && (DisplayIdleBrightnessPercent < 10 || DisplayIdleBrightnessPercent > 100))
            throw new ValidationException(LocalizedText.DisplaySettings_Exception_DisplayIdleBrightnessPercentOutOfRange);
    }

    #region Display units

    public Unit GetDisplayUnit(Type unitsType) => this.GetDisplayUnits(unitsType);

    /// <summary>
    /// Uses the units type that the attribute names.
    /// </summary>
    public Unit GetDisplayUnit(UnitTypeAttribute unitType) => GetDisplayUnit(unitType.UnitsType);

    /// <summary>
    /// A UnitTypeAttribute takes the unit from these settings; a plain UnitsAttribute gives a fixed
    /// unit shown as stored; with neither the result is null.
    /// </summary>
    public Unit GetDisplayUnit(PropertyInfo propertyInfo)
    {
        // The UnitTypeAttribute is checked first, so it wins when a property has both attributes.
        var unitType = propertyInfo.GetCustomAttributes<UnitTypeAttribute>(true).FirstOrDefault();
        if (unitType != null)
            return GetDisplayUnit(unitType);

        var units = propertyInfo.GetCustomAttributes<UnitsAttribute>(true).FirstOrDefault();
        // The conversions in both directions return the value unchanged, so the stored number is
        // shown without scaling.
        if (units != null)
            return new Unit { DisplayName = units.DisplayName, Precision = units.Precision, FromStorageUnit = m => m, ToStorageUnit = m => m };

        return null;
    }

    /// <summary>
    /// Each call queries the database again through GetDisplaySettings, so resolving many
    /// properties costs one query each.
    /// </summary>
    public static Unit GetDisplayUnit(PropertyInfo propertyInfo, IAuthContext authContext) => GetDisplaySettings(authContext).GetDisplayUnit(propertyInfo);

    #endregion

    #region Lookup

    /// <summary>
    /// The settings that apply to the caller: those of its access token, else its facility, else its
    /// customer, else its domain; new default settings of the caller's scope when none are stored.
    /// </summary>
    public static DisplaySettings GetDisplaySettings(IAuthContext authContext)
    {
        var domainId = authContext.DomainId ?? Guid.Empty;
        // The context is given full access to the domain instead of the caller's own access. This
        // keeps every scope's rows in the domain visible for the fallback below.
        using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
        // Every non-deleted row of the domain is loaded without tracking, and the choice below is
        // made in memory.
        var candidates = db.Set<DisplaySettings>().AsNoTracking()
            .Where(m => m.DomainId == domainId && !m.IsDeleted)
            .ToArray();

        // The fallback runs token, facility, customer, domain. For example, a Token caller with no
        // row of its own, in facility F, gets the row with FacilityId F; without one it gets its
        // customer's row, and then the domain row. The facility match does not check CustomerId.
        // With no OrderBy, when two rows share a scope the one returned is not fixed.
        var result = (authContext.AccessType == AccessType.Token ? candidates.FirstOrDefault(m => m.TokenId != null && m.TokenId == authContext.Id) : null)
            ?? candidates.FirstOrDefault(m => m.TokenId == null && m.FacilityId != null && m.FacilityId == authContext.FacilityId)
            ?? candidates.FirstOrDefault(m => m.TokenId == null && m.FacilityId == null && m.CustomerId != null && m.CustomerId == authContext.CustomerId)
            ?? candidates.FirstOrDefault(m => m.TokenId == null && m.FacilityId == null && m.CustomerId == null);

        // These defaults are not saved. They carry the caller's customer and facility but no
        // token.
        return result ?? new DisplaySettings
        {
            DomainId = domainId,
            CustomerId = authContext.CustomerId,
            FacilityId = authContext.FacilityId
        };
    }

    /// <summary>
    /// The domain-wide settings of a domain, or null when it has none.
    /// </summary>
    public static DisplaySettings GetDomainSettings(Guid domainId)
    {
        // Unlike GetDisplaySettings, this looks only at the domain-wide row and returns null
        // rather than defaults when it is missing.
        using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
        return db.Set<DisplaySettings>().AsNoTracking()
            .FirstOrDefault(m => m.DomainId == domainId && !m.IsDeleted && m.TokenId == null && m.CustomerId == null && m.FacilityId == null);
    }

    #endregion

    public static void AddMapping(ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<DisplaySettings>();
        entity.ToTable("DisplaySettings");
        // Maps the JSON text to a column named DisplayProperties. This does not clash with the
        // property of that name, because that property is NotMapped.
        entity.Property(m => m.displayPropertiesJson).HasColumnName("DisplayProperties");
    }
}
