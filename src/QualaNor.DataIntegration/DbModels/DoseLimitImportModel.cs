/*
 * Describes one named dose limit for import: optional Hp10 and Hp07 limits, a default flag, the
 * period the limit covers and an optional start time for that period. The unique EF Core index on
 * Name allows each dose limit name only once in the table.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.Converters.Json;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using System;
using static QualaNor.DataIntegration.Resources.LocalizedText;

namespace QualaNor.DataIntegration.DbModels
{
    [Display(nameof(DoseLimitImportModel), typeof(LocalizedText))]
    [ImportController( "api/DoseLimit" )]
    [CollectionDisplay(nameof(DoseLimitImportModels), typeof(LocalizedText))]
    [Index(nameof(Name), IsUnique = true)]
    public class DoseLimitImportModel : DbEntity, IImportModel
	{
		[Description(nameof(DoseLimitImportModel_Name_Description), typeof(LocalizedText))]
		[Display( nameof( DoseLimitImportModel_Name ), typeof( LocalizedText ) )]
		public string Name { get; set; }

		/// <summary>
		/// Nullable, so a limit can set just one of the two quantities. Null means no value was
		/// given, which is not the same as a limit of 0.
		/// </summary>
		[Description(nameof(DoseLimitImportModel_Hp10DoseLimit_Description), typeof(LocalizedText))]
		[Display( nameof( DoseLimitImportModel_Hp10DoseLimit ), typeof( LocalizedText ) )]
		public double? Hp10DoseLimit { get; set; }

		[Description(nameof(DoseLimitImportModel_Hp07DoseLimit_Description), typeof(LocalizedText))]
		[Display( nameof( DoseLimitImportModel_Hp07DoseLimit ), typeof( LocalizedText ) )]
		public double? Hp07DoseLimit { get; set; }

		/// <summary>
		/// The unique index covers only Name, so this class puts no limit on how many rows have
		/// IsDefault set to true.
		/// </summary>
		[Description(nameof(DoseLimitImportModel_IsDefault_Description), typeof(LocalizedText))]
		[Display( nameof( DoseLimitImportModel_IsDefault ), typeof( LocalizedText ) )]
		public bool IsDefault { get; set; }

		[Description(nameof(DoseLimitImportModel_Period_Description), typeof(LocalizedText))]
		[Display( nameof( DoseLimitImportModel_Period ), typeof( LocalizedText ) )]
		public DoseLimitPeriod Period { get; set; }

		/// <summary>
		/// The attribute hands JSON reading and writing of this nullable time of day to
		/// NullableTimeOnlyJsonConverter instead of Newtonsoft.Json's default handling.
		/// </summary>
		[Description(nameof(DoseLimitImportModel_PeriodStartTime_Description), typeof(LocalizedText))]
		[Display( nameof( DoseLimitImportModel_PeriodStartTime ), typeof( LocalizedText ) )]
		[JsonConverter( typeof( NullableTimeOnlyJsonConverter ) )]
		public TimeOnly? PeriodStartTime { get; set; }
	}
}
