using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Collections.Immutable;

namespace QualaNor.Core.DbModels.Abstract;

[JSViewModel]
[Display(nameof(LocalizedText.Asset), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.Assets), typeof(LocalizedText))]
public abstract class Asset : ScopeManagedEntity, IValidatableEntity, ITaggableEntity
{
	/// <summary>
	/// Sentinel meaning "not disabled"; the constructor sets it so an enabled asset compares later
	/// than any real disable date.
	/// </summary>
	public static readonly DateTimeOffset DATE_DISABLED_DEFAULT_VALUE = DateTimeOffset.MaxValue;

	/// <summary>
	/// A sensor's override due date, when set, wins over the calculated one; every other asset type
	/// always uses the calculated date.
	/// </summary>
	static readonly CompiledExpression<Asset, DateTimeOffset?> calibrationDueDateExpression = DefaultTranslationOf<Asset>.Property(m => m.CalibrationDueDate).Is(asset => asset is Sensor ? ((Sensor)asset).OverrideCalibrationDueDate ?? asset.CalculatedCalibrationDueDate : asset.CalculatedCalibrationDueDate);
	/// <summary>
	/// Shape is "&lt;type display name&gt;/&lt;code&gt;", using UniqueCode when it is non-empty and
	/// SerialNo otherwise. With no asset type loaded the prefix is empty, e.g. "/SN123".
	/// </summary>
	static readonly CompiledExpression<Asset, string> fullNameExpression = DefaultTranslationOf<Asset>.Property(m => m.FullName).Is(asset => (String.IsNullOrEmpty(asset.UniqueCode) ? (asset.AssetType != null ? asset.AssetType.DisplayName : "") + "/" + asset.SerialNo : (asset.AssetType != null ? asset.AssetType.DisplayName : "") + "/" + asset.UniqueCode));
	/// <summary>
	/// Issue zone takes precedence over move zone, so an issued asset reports where it was issued
	/// rather than where it was last moved.
	/// </summary>
	static readonly CompiledExpression<Asset, Zone> currentZoneExpression = DefaultTranslationOf<Asset>.Property(m => m.CurrentZone).Is(asset => asset.CurrentIssueZone ?? asset.CurrentMoveZone);
	/// <summary>
	/// Kept in step with the zone expression above so CurrentZoneId and CurrentZone always point at
	/// the same zone.
	/// </summary>
	static readonly CompiledExpression<Asset, Guid?> currentZoneIdExpression = DefaultTranslationOf<Asset>.Property(m => m.CurrentZoneId).Is(asset => asset.CurrentIssueZoneId ?? asset.CurrentMoveZoneId);
	/// <summary>
	/// Built in the static constructor because it is composed from several sub-expressions rather
	/// than written inline.
	/// </summary>
	static readonly CompiledExpression<Asset, bool> isOffsiteExpression;

	/// <summary>
	/// Composes the off-site rule from expression pieces so it stays translatable to a query, not
	/// only evaluated in memory.
	/// </summary>
	static Asset()
	{
		// Null means "no issue zone", which lets the next step fall through to the move zone
		// instead of reading it as false.
		Expression<Func<Asset, bool?>> issueZoneOffsite = asset => asset.CurrentIssueZone == null ? null : asset.CurrentIssueZone.IsOffsite;
		Expression<Func<Asset, bool?>> moveZoneOffsite = asset => asset.CurrentMoveZone == null ? null : asset.CurrentMoveZone.IsOffsite;
		// Picks the issue zone's flag whenever it exists, otherwise the move zone's flag, matching
		// the precedence used for CurrentZone.
		Expression<Func<Asset, bool?>> zoneOffsite = ExpressionExtensions.IfElse(ExpressionExtensions.Compose(issueZoneOffsite, m => m != null), issueZoneOffsite, moveZoneOffsite);
		// An asset with neither zone set counts as on-site, since a null flag collapses to false.
		isOffsiteExpression = DefaultTranslationOf<Asset>.Property(m => m.IsOffsite).Is(ExpressionExtensions.Compose(zoneOffsite, m => m.HasValue ? m.Value : false));
	}

	/// <summary>
	/// Collections start empty so navigation code can add to them without null checks on a new
	/// asset.
	/// </summary>
	public Asset()
	{
		Tags = new List<DbEntityTag>();
		InstrumentMoveRecords = new List<InstrumentMoveRecord>();
		FieldValues = new List<CustomFieldValue>();
		Comments = new List<DbEntityComment>();
		States = new List<AssetStateRelationship>();
		RoutineTestResults = new List<RoutineTestResult>();
		IssueReturnRecords = new List<IssueReturnRecord>();
		IsEnabled = true;
		// Must stay paired with IsEnabled = true; a real date here would mark a freshly created
		// asset as already disabled.
		DateDisabled = DATE_DISABLED_DEFAULT_VALUE;
	}

	/// <summary>
	/// Gets or sets the unique code of the asset.
	/// </summary>
	[Display(nameof(LocalizedText.Asset_UniqueCode), typeof(LocalizedText))]
	public string UniqueCode { get; set; } = null!;

	/// <summary>
	/// Gets or sets the name of the asset.
	/// </summary>
	[Display(nameof(LocalizedText.Asset_Name), typeof(LocalizedText))]
	public string Name { get; set; } = null!;

	/// <summary>
	/// Gets or sets the serial number of the asset.
	/// </summary>
	[Display(nameof(LocalizedText.Asset_SerialNo), typeof(LocalizedText))]
	public string SerialNo { get; set; } = null!;

	/// <summary>
	/// Gets or sets the value indicating whether the asset is enabled.
	/// </summary>
	[Display(nameof(LocalizedText.Asset_IsEnabled), typeof(LocalizedText))]
	public bool IsEnabled { get; set; }

	/// <summary>
	/// Gets or sets the disabled date of the asset.
	/// </summary>
	[Display(nameof(LocalizedText.Asset_DateDisabled), typeof(LocalizedText))]
	public DateTimeOffset DateDisabled { get; set; }

	/// <summary>
	/// Gets or sets the photo id of the asset.
	/// </summary>
	public Guid? PhotoId { get; set; }

	/// <summary>
	/// Gets or sets the photo of the asset.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_Photo), typeof(LocalizedText))]
	public virtual DbEntityFileEntity Photo { get; set; } = null!;

	/// <summary>
	/// Gets or sets the probe id of the asset.
	/// </summary>
	public Guid? ProbeId { get; set; }

	/// <summary>
	/// Gets or sets the probe of the asset.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_Probe), typeof(LocalizedText))]
	public virtual Asset Probe { get; set; } = null!;

	/// <summary>
	/// Gets or sets the linked asset of the asset.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_LinkedAsset), typeof(LocalizedText))]
	public virtual Asset LinkedAsset { get; set; } = null!;

	/// <summary>
	/// Gets or sets the collection of tags.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_Tags), typeof(LocalizedText))]
	public virtual ICollection<DbEntityTag> Tags { get; set; }

	/// <summary>
	/// Gets or sets the collection of state changes.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_States), typeof(LocalizedText))]
	public virtual ICollection<AssetStateRelationship> States { get; set; }

	/// <summary>
	/// Gets or sets the collection of instrument move records.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_InstrumentMoveRecords), typeof(LocalizedText))]
	public virtual ICollection<InstrumentMoveRecord> InstrumentMoveRecords { get; set; }

	/// <summary>
	/// Gets or sets the collection of issue records.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_IssueReturnRecords), typeof(LocalizedText))]
	public virtual ICollection<IssueReturnRecord> IssueReturnRecords { get; set; }

	/// <summary>
	/// Gets or sets the collection of routine test results.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_RoutineTestResults), typeof(LocalizedText))]
	public virtual ICollection<RoutineTestResult> RoutineTestResults { get; set; }

	/// <summary>
	/// Gets or sets the collection of field values.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_FieldValues), typeof(LocalizedText))]
	public virtual ICollection<CustomFieldValue> FieldValues { get; set; }

	/// <summary>
	/// Gets or sets the collection of comments related to the asset.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_Comments), typeof(LocalizedText))]
	public virtual ICollection<DbEntityComment> Comments { get; set; }

	/// <summary>
	/// Gets or sets the asset type.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_AssetType), typeof(LocalizedText))]
	public virtual AssetType AssetType { get; set; } = null!;

	/// <summary>
	/// Gets or sets the asset type id.
	/// </summary>
	public Guid AssetTypeId { get; set; }

	/// <summary>
	/// Gets or sets the current issue zone.
	/// </summary>
	[JsonIgnore]
	public virtual Zone CurrentIssueZone { get; set; } = null!;
	
	/// <summary>
	/// Gets or sets the current issue zone id.
	/// </summary>
	public Guid? CurrentIssueZoneId { get; set; }

	/// <summary>
	/// Gets or sets the current move zone.
	/// </summary>
	[JsonIgnore]
	public virtual Zone CurrentMoveZone { get; set; } = null!;
	
	/// <summary>
	/// Gets or sets the current move zone id.
	/// </summary>
	public Guid? CurrentMoveZoneId { get; set; }

	/// <summary>
	/// Gets the calibration due date of the asset.
	/// </summary>
	public DateTimeOffset? CalibrationDueDate => calibrationDueDateExpression.Evaluate(this);

	/// <summary>
	/// Gets or sets the calculated calibration due date of the asset.
	/// </summary>
	public DateTimeOffset? CalculatedCalibrationDueDate { get; set; }

	/// <summary>
	/// Gets the full name of the asset.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_FullName), typeof(LocalizedText))]
	public string FullName => fullNameExpression.Evaluate(this);

	/// <summary>
	/// Gets or sets the value to indicate whether the asset is issued.
	/// </summary>
	public bool IsIssued { get; set; }

	/// <summary>
	/// Gets a value indicating whether the asset is off-site.
	/// </summary>
	public bool IsOffsite => isOffsiteExpression.Evaluate(this);

	/// <summary>
	/// Gets or sets the current user.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Sensor_CurrentUser), typeof(LocalizedText))]
	public virtual User CurrentUser { get; set; } = null!;

	/// <summary>
	/// Gets or sets the current user id.
	/// </summary>
	public Guid? CurrentUserId { get; set; }

	/// <summary>
	/// Gets or sets the current issue return activity.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Asset_CurrentIssueReturnActivity), typeof(LocalizedText))]
	public virtual Activity? CurrentIssueReturnActivity { get; set; }
	
	/// <summary>
	/// Gets or sets the current issue return activity id.
	/// </summary>
	public Guid? CurrentIssueReturnActivityId { get; set; }

	/// <summary>
	/// Gets or sets the DateTime the asset was issued.
	/// </summary>
	public DateTimeOffset? DateIssued { get; set; }

	/// <summary>
	/// Gets the current zone.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Sensor_CurrentZone), typeof(LocalizedText))]
	public Zone CurrentZone => currentZoneExpression.Evaluate(this);
	
	/// <summary>
	/// Gets the current zone id.
	/// </summary>
	public Guid? CurrentZoneId => currentZoneIdExpression.Evaluate(this);

	/// <summary>
	/// Falls back to FullName when Name is null or empty, so the result always holds at least the
	/// type/code form.
	/// </summary>
	public string GetDisplayName()
	{
		return !string.IsNullOrEmpty(Name) ? Name : FullName;
	}

	/// <summary>
	/// With a name, gives e.g. "Pump A (Meter/SN123)"; without one, only the full name.
	/// </summary>
	public string GetFullDisplayName()
	{
		return !string.IsNullOrEmpty(Name) ? String.Format("{0} ({1})", Name, FullName) : FullName;
	}

	public override string ToString()
	{
		return GetFullDisplayName();
	}

	/// <summary>
	/// Validates the Asset, ensuring it has an asset type, a serial number or unique code, and no probe where its asset type allows none.
	/// </summary>
	public virtual void Validate()
	{
		// An unset foreign key shows up as Guid.Empty, because AssetTypeId is not nullable.
		if (this.AssetTypeId == Guid.Empty)
		{
			throw new ValidationException(LocalizedText.Asset_Exception_AssetTypeRequired);
		}

		// Either identifier is enough; whitespace-only values count as missing for both.
		if (String.IsNullOrWhiteSpace(this.SerialNo) && String.IsNullOrWhiteSpace(this.UniqueCode))
		{
			throw new ValidationException(LocalizedText.Asset_Exception_SerialNoOrUniqueCodeRequired);
		}

		// Passes when AssetType is not loaded, since the null-conditional yields null rather than
		// Never; the rule only bites with the type present.
		if (this.ProbeId.HasValue && this.AssetType?.ProbeRequirement == ProbeRequirement.Never)
		{
			throw new ValidationException(LocalizedText.Asset_Exception_NullProbeRequired);
		}
	}
}
