/*
 * Holds the fields every activity import row shares and builds the activity's server name from its
 * name and revision. Each property carries Display and Description attributes naming LocalizedText
 * resources through nameof, which gives the labels and help texts for the import columns. The date
 * fields are read and written through a nullable DateOnly JSON converter. New instances start
 * enabled.
 */
using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Converters.Json;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using static QualaNor.DataIntegration.Resources.LocalizedText;

namespace QualaNor.DataIntegration.DbModels.Abstractions
{
	/// <summary>
	/// The fields every activity (task) import shares; the sensor type's thresholds are in the
	/// derived models.
	/// </summary>
	public abstract class ActivityImportModel : DbEntity, IImportModel
	{
		/// <summary>
		/// Because of this default, a row whose source never sets IsEnabled imports as an enabled
		/// activity.
		/// </summary>
		protected ActivityImportModel()
		{
			IsEnabled = true;
		}

		/// <summary>
		/// nameof ties each attribute to an existing LocalizedText member, so renaming or removing
		/// a resource fails to compile.
		/// </summary>
		[Display( nameof( ActivityImportModel_ActivityCode ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_ActivityCode_Description ), typeof( LocalizedText ) )]
		public string ActivityCode { get; set; }

		[Display( nameof( ActivityImportModel_Name ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_Name_Description ), typeof( LocalizedText ) )]
		public string Name { get; set; }

		[Display( nameof( ActivityImportModel_Revision ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_Revision_Description ), typeof( LocalizedText ) )]
		public string Revision { get; set; }

		[Display( nameof( ActivityImportModel_SensorType ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_SensorType_Description ), typeof( LocalizedText ) )]
		public string SensorType { get; set; }

		[Display( nameof( ActivityImportModel_RequiredQualifications ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_RequiredQualifications_Description ), typeof( LocalizedText ) )]
		public string RequiredQualifications { get; set; }

		[Display( nameof( ActivityImportModel_Zone ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_Zone_Description ), typeof( LocalizedText ) )]
		public string Zone { get; set; }

		/// <summary>
		/// A null StartDate or EndDate means the row gives no date; the converter carries that null
		/// through JSON.
		/// </summary>
		[Display( nameof( ActivityImportModel_StartDate ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_StartDate_Description ), typeof( LocalizedText ) )]
		[JsonConverter( typeof( NullableDateOnlyJsonConverter ) )]
		public DateOnly? StartDate { get; set; }

		[Display( nameof( ActivityImportModel_EndDate ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_EndDate_Description ), typeof( LocalizedText ) )]
		[JsonConverter( typeof( NullableDateOnlyJsonConverter ) )]
		public DateOnly? EndDate { get; set; }

		[Display( nameof( ActivityImportModel_IsEnabled ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_IsEnabled_Description ), typeof( LocalizedText ) )]
		public bool IsEnabled { get; set; }

		/// <summary>
		/// Its shape and meaning come from the DoseProfileConfiguration model in the core models.
		/// </summary>
		[Display( nameof( ActivityImportModel_DoseProfileConfiguration ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_DoseProfileConfiguration_Description ), typeof( LocalizedText ) )]
		public DoseProfileConfiguration DoseProfileConfiguration { get; set; }

		/// <summary>
		/// Dose limits are in the DoseUnit of ImportOptions.
		/// </summary>
		[Display( nameof( ActivityImportModel_Hp10DoseLimit ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_Hp10DoseLimit_Description ), typeof( LocalizedText ) )]
		public double? Hp10DoseLimit { get; set; }

		/// <summary>
		/// Hp07 uses the same DoseUnit as Hp10.
		/// </summary>
		[Display( nameof( ActivityImportModel_Hp07DoseLimit ), typeof( LocalizedText ) )]
		[Description( nameof( ActivityImportModel_Hp07DoseLimit_Description ), typeof( LocalizedText ) )]
		public double? Hp07DoseLimit { get; set; }

		/// <summary>
		/// The activity's name in the server: the name, followed by the revision when there is one,
		/// e.g. "Reactor Inspection (B)", so later revisions sort after earlier ones.
		/// </summary>
		public string GetGeneratedName()
		{
			// With Name "Reactor Inspection" and Revision "B" this gives "Reactor Inspection (B)";
			// a null or empty Revision gives the bare Name. A whitespace Revision such as " " is
			// kept, giving "Reactor Inspection ( )".
			return string.IsNullOrEmpty( Revision ) ? Name : $"{Name} ({Revision})";
		}
	}
}
