/*
 * Links a user to a qualification type, together with the date it was passed. Each side is
 * referenced only by a string: UserNumber for the user and QualificationTypeCode for the type. No
 * navigation properties are declared.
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
/// The composite unique index allows one row per user per qualification. For example, (U1, Q1) and
/// (U1, Q2) can coexist, but a second (U1, Q1) is rejected by the database, so reimporting a
/// qualification means updating the existing row.
/// </summary>
[Display("UserQualificationImportModel", typeof(LocalizedText))]
[ImportController("api/UserQualification")]
[CollectionDisplay("UserQualificationImportModels", typeof(LocalizedText))]
[Index(nameof(UserNumber), "QualificationTypeCode", IsUnique = true)]
public class UserQualificationImportModel : DbEntity, IImportModel
{
	/// <summary>
	/// The user number of the user
	/// </summary>
	[Description("UserQualificationImportModel_UserNumber_Description", typeof(LocalizedText))]
	[Display("UserQualificationImportModel_UserNumber", typeof(LocalizedText))]
	public string UserNumber { get; set; }

	/// <summary>
	/// The qualification code
	/// </summary>
	[Description("UserQualificationImportModel_QualificationTypeCode_Description", typeof(LocalizedText))]
	[Display("UserQualificationImportModel_Code", typeof(LocalizedText))]
	public string QualificationTypeCode { get; set; }

	/// <summary>
	/// The date the user passed the qualification
	/// </summary>
	[Description("UserQualificationImportModel_DateQualified_Description", typeof(LocalizedText))]
	[Display("UserQualificationImportModel_DateQualified", typeof(LocalizedText))]
	[JsonConverter(typeof(NullableDateOnlyJsonConverter))]
	public DateOnly DateQualified { get; set; }
}
