/*
 * Describes one imported sensor: name, serial number, type, an enabled flag and two optional
 * calibration dates. Both dates are DateOnly? values handled by NullableDateOnlyJsonConverter
 * under Newtonsoft.Json, so an absent date stays null. The constructor sets IsEnabled before any
 * property is assigned, so a record that never supplies IsEnabled is stored as enabled.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.Converters.Json;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using System;

namespace QualaNor.DataIntegration.DbModels;

/// <summary>
/// The composite unique index spans SerialNo, SensorType and IsEnabled. Rows (SN1, TypeA, true) and
/// (SN1, TypeA, false) can coexist, as can (SN1, TypeB, true), but a second (SN1, TypeA, true) is
/// rejected by the database.
/// </summary>
[Display("SensorImportModel", typeof(LocalizedText))]
[CollectionDisplay("SensorImportModels", typeof(LocalizedText))]
[ImportController("api/Sensor")]
[Index(nameof(SerialNo), "SensorType", "IsEnabled", IsUnique = true)]
public class SensorImportModel : DbEntity, IImportModel
{
	public SensorImportModel()
	{
		// Without this line, IsEnabled would default to false, which would decide which slot of
		// the unique index a new row fills.
		IsEnabled = true;
	}
	/// <summary>
	/// Name of the Sensor
	/// </summary>
	[Description("SensorImportModel_Name_Description", typeof(LocalizedText))]
	[Display("SensorImportModel_Name", typeof(LocalizedText))]
	public string Name { get; set; }

	/// <summary>
	/// Serial No. of the Sensor
	/// </summary>
	[Description("SensorImportModel_SerialNo_Description", typeof(LocalizedText))]
	[Display("SensorImportModel_SerialNo", typeof(LocalizedText))]
	public string SerialNo { get; set; }

	/// <summary>
	/// Last Calibrated Date of the Sensor
	/// </summary>
	[Description("SensorImportModel_LastCalibratedDate_Description", typeof(LocalizedText))]
	[Display("SensorImportModel_LastCalibratedDate", typeof(LocalizedText))]
	[JsonConverter(typeof(NullableDateOnlyJsonConverter))]
	public DateOnly? LastCalibratedDate { get; set; }

	/// <summary>
	/// Calibration Due Date of the Sensor
	/// </summary>
	[Description("SensorImportModel_CalibrationDueDate_Description", typeof(LocalizedText))]
	[Display("SensorImportModel_CalibrationDueDate", typeof(LocalizedText))]
	[JsonConverter(typeof(NullableDateOnlyJsonConverter))]
	public DateOnly? CalibrationDueDate { get; set; }

	/// <summary>
	/// Is the sensor enabled
	/// </summary>
	[Description("SensorImportModel_IsEnabled_Description", typeof(LocalizedText))]
	[Display("SensorImportModel_IsEnabled", typeof(LocalizedText))]
	public bool IsEnabled { get; set; }

	/// <summary>
	/// Sensor type
	/// </summary>
	[Description("SensorImportModel_SensorType_Description", typeof(LocalizedText))]
	[Display("SensorImportModel_SensorType", typeof(LocalizedText))]
	public string SensorType { get; set; }
}
