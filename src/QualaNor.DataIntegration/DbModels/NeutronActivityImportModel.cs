using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.Converters.Json;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.DataIntegration.DbModels;

/// <summary>
/// Alarm and warning thresholds for a neutron activity, adding HP(g), HP(n) and combined HP(g) +
/// HP(n) limits to the base activity record. Doses are in μSv and rates in μSv/h; no check here
/// keeps a warning below its matching alarm, and the doubles are stored as given, including zero or
/// negative values. Unlike the other import models it declares no index of its own, so any
/// uniqueness rule comes from ActivityImportModel or not at all.
/// </summary>
[Display("NeutronActivityImportModel", typeof(LocalizedText))]
[ImportController("api/NeutronActivity")]
[CollectionDisplay("NeutronActivityImportModels", typeof(LocalizedText))]
public class NeutronActivityImportModel : ActivityImportModel
{
	/// <summary>
	/// The high alarm threshold for HP(g) dose(μSv)
	/// </summary>
	[Display("NeutronActivityImportModel_HpGDoseAlarmThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpGDoseAlarmThreshold_Description", typeof(LocalizedText))]
	public double HpGDoseAlarmThreshold { get; set; }

	/// <summary>
	/// The warning threshold for HP(g) dose rate(μSv/h)
	/// </summary>
	[Display("NeutronActivityImportModel_HpGDoseRateWarningThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpGDoseRateWarningThreshold_Description", typeof(LocalizedText))]
	public double HpGDoseRateWarningThreshold { get; set; }

	/// <summary>
	/// The high alarm threshold for HP(g) dose rate(μSv/h)
	/// </summary>
	[Display("NeutronActivityImportModel_HpGDoseRateAlarmThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpGDoseRateAlarmThreshold_Description", typeof(LocalizedText))]
	public double HpGDoseRateAlarmThreshold { get; set; }

	/// <summary>
	/// The high alarm threshold for HP(n) dose(μSv)
	/// </summary>
	[Display("NeutronActivityImportModel_HpNDoseAlarmThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpNDoseAlarmThreshold_Description", typeof(LocalizedText))]
	public double HpNDoseAlarmThreshold { get; set; }

	/// <summary>
	/// The warning threshold for HP(n) dose rate(μSv/h)
	/// </summary>
	[Display("NeutronActivityImportModel_HpNDoseRateWarningThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpNDoseRateWarningThreshold_Description", typeof(LocalizedText))]
	public double HpNDoseRateWarningThreshold { get; set; }

	/// <summary>
	/// The high alarm threshold for HP(n) dose rate(μSv/h)
	/// </summary>
	[Display("NeutronActivityImportModel_HpNDoseRateAlarmThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpNDoseRateAlarmThreshold_Description", typeof(LocalizedText))]
	public double HpNDoseRateAlarmThreshold { get; set; }

	/// <summary>
	/// The high alarm threshold for HP(g) + HP(n) dose(μSv)
	/// </summary>
	[Display("NeutronActivityImportModel_HpGPlusHpNDoseAlarmThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpGPlusHpNDoseAlarmThreshold_Description", typeof(LocalizedText))]
	public double HpGPlusHpNDoseAlarmThreshold { get; set; }

	/// <summary>
	/// The warning threshold for HP(g) + HP(n) dose rate(μSv/h)
	/// </summary>
	[Display("NeutronActivityImportModel_HpGPlusHpNDoseRateWarningThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpGPlusHpNDoseRateWarningThreshold_Description", typeof(LocalizedText))]
	public double HpGPlusHpNDoseRateWarningThreshold { get; set; }

	/// <summary>
	/// The high alarm threshold for HP(g) + HP(n) dose rate(μSv/h)
	/// </summary>
	[Display("NeutronActivityImportModel_HpGPlusHpNDoseRateAlarmThreshold", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_HpGPlusHpNDoseRateAlarmThreshold_Description", typeof(LocalizedText))]
	public double HpGPlusHpNDoseRateAlarmThreshold { get; set; }

	/// <summary>
	/// IS TELEMETRY ENABLED
	/// </summary>
	[Display("NeutronActivityImportModel_IsTelemetryEnabled", typeof(LocalizedText))]
	[Description("NeutronActivityImportModel_IsTelemetryEnabled_Description", typeof(LocalizedText))]
	public bool IsTelemetryEnabled { get; set; }
}
