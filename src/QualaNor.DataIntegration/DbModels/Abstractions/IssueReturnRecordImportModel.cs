/*
 * Holds the columns that every issue/return import model shares, on top of the Guid key from
 * DbEntity and the IImportModel contract. Each property's display name and description keys are
 * taken with nameof from LocalizedText through the static using, so renaming or removing a
 * resource entry breaks the build instead of leaving a label missing at run time.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using static QualaNor.DataIntegration.Resources.LocalizedText;

namespace QualaNor.DataIntegration.DbModels.Abstractions
{
	/// <summary>
	/// The fields every issue/return import shares: which sensor was issued to which user for which
	/// task, and when.
	/// </summary>
	public abstract class IssueReturnRecordImportModel : DbEntity, IImportModel
	{
		/// <summary>
		/// User, SensorType, SerialNo and Task are plain text here, and nothing in this class
		/// resolves them to stored records.
		/// </summary>
		[Display( nameof( IssueReturnRecordImportModel_User ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_User_Description ), typeof( LocalizedText ) )]
		public string User { get; set; }

		[Display( nameof( IssueReturnRecordImportModel_SensorType ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_SensorType_Description ), typeof( LocalizedText ) )]
		public string SensorType { get; set; }

		[Display( nameof( IssueReturnRecordImportModel_SerialNo ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_SerialNo_Description ), typeof( LocalizedText ) )]
		public string SerialNo { get; set; }

		[Display( nameof( IssueReturnRecordImportModel_Task ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_Task_Description ), typeof( LocalizedText ) )]
		public string Task { get; set; }

		/// <summary>
		/// Not nullable, so a row with no issue date holds default(DateTimeOffset) rather than
		/// null.
		/// </summary>
		[Display( nameof( IssueReturnRecordImportModel_DateIssued ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_DateIssued_Description ), typeof( LocalizedText ) )]
		public DateTimeOffset DateIssued { get; set; }

		/// <summary>
		/// Nullable, so a row can be imported with no return date.
		/// </summary>
		[Display( nameof( IssueReturnRecordImportModel_DateReturned ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_DateReturned_Description ), typeof( LocalizedText ) )]
		public DateTimeOffset? DateReturned { get; set; }

		[Display( nameof( IssueReturnRecordImportModel_ReturnType ), typeof( LocalizedText ) )]
		[Description( nameof( IssueReturnRecordImportModel_ReturnType_Description ), typeof( LocalizedText ) )]
		public IssueReturnRecordType ReturnType { get; set; }
	}
}
