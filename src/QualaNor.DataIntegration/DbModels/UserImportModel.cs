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

namespace QualaNor.DataIntegration.DbModels;

/// <summary>
/// Worker import record. The unique index covers UserNumber together with IsEnabled, so one enabled
/// and one disabled row may share a UserNumber, but two enabled rows may not. Disabling a user
/// fails if a disabled row with the same number already exists.
/// </summary>
[Display("UserImportModel", typeof(LocalizedText))]
[ImportController("api/User")]
[CollectionDisplay("UserImportModels", typeof(LocalizedText))]
[Index(nameof(UserNumber), "IsEnabled", IsUnique = true)]
public class UserImportModel : DbEntity, IImportModel
{
	public UserImportModel()
	{
		// Defaults new and deserialized users to enabled; a payload must send IsEnabled false
		// explicitly to import a disabled user.
		IsEnabled = true;
	}

	/// <summary>
	/// First name of  the user
	/// </summary>
	[Description("UserImportModel_FirstName_Description", typeof(LocalizedText))]
	[Display("UserImportModel_FirstName", typeof(LocalizedText))]
	public string FirstName { get; set; }

	/// <summary>
	/// Last name of the user
	/// </summary>
	[Description("UserImportModel_LastName_Description", typeof(LocalizedText))]
	[Display("UserImportModel_LastName", typeof(LocalizedText))]
	public string LastName { get; set; }

	/// <summary>
	/// Gender of the user
	/// </summary>
	[Description("UserImportModel_Gender_Description", typeof(LocalizedText))]
	[Display("UserImportModel_Gender", typeof(LocalizedText))]
	public Gender Gender { get; set; }

	/// <summary>
	/// Birthday of the user
	/// </summary>
	[Description("UserImportModel_DoB_Description", typeof(LocalizedText))]
	[Display("UserImportModel_DoB", typeof(LocalizedText))]
	[JsonConverter(typeof(NullableDateOnlyJsonConverter))]
	public DateOnly? DoB { get; set; }
	
	/// <summary>
	/// Email Address of the user
	/// </summary>
	[Description("UserImportModel_EmailAddress_Description", typeof(LocalizedText))]
	[Display("UserImportModel_EmailAddress", typeof(LocalizedText))]
	public string EmailAddress { get; set; }

	/// <summary>
	/// Cell Phone Number of the user
	/// </summary>
	[Description("UserImportModel_CellPhoneNumber_Description", typeof(LocalizedText))]
	[Display("UserImportModel_CellPhoneNumber", typeof(LocalizedText))]
	public string CellPhoneNumber { get; set; }

	/// <summary>
	/// User Number of the user
	/// </summary>
	[Description("UserImportModel_UserNumber_Description", typeof(LocalizedText))]
	[Display("UserImportModel_UserNumber", typeof(LocalizedText))]
	public string UserNumber { get; set; }

	/// <summary>
	/// Company of the user
	/// </summary>
	[Description("UserImportModel_Company_Description", typeof(LocalizedText))]
	[Display("UserImportModel_Company", typeof(LocalizedText))]
	public string Company { get; set; }

	/// <summary>
	/// Department of the user
	/// </summary>
	[Description("UserImportModel_Department_Description", typeof(LocalizedText))]
	[Display("UserImportModel_Department", typeof(LocalizedText))]
	public string Department { get; set; }

	/// <summary>
	/// Pin of the user
	/// </summary>
	[Description("UserImportModel_Pin_Description", typeof(LocalizedText))]
	[Display("UserImportModel_Pin", typeof(LocalizedText))]
	public string Pin { get; set; }

	/// <summary>
	/// Is user enabled
	/// </summary>
	[Description("UserImportModel_IsEnabled_Description", typeof(LocalizedText))]
	[Display("UserImportModel_IsEnabled", typeof(LocalizedText))]
	public bool IsEnabled { get; set; }

	/// <summary>
	/// The yearly dose limit for the user, Microsievert
	/// </summary>
	[Display("UserImportModel_YearDoseLimit", typeof(LocalizedText))]
	[Description("UserImportModel_YearDoseLimit_Description", typeof(LocalizedText))]
	public string YearDoseLimit { get; set; }

	/// <summary>
	/// The monthly dose limit for the user, Microsievert
	/// </summary>
	[Display("UserImportModel_MonthDoseLimit", typeof(LocalizedText))]
	[Description("UserImportModel_MonthDoseLimit_Description", typeof(LocalizedText))]
	public string MonthDoseLimit { get; set; }

	/// <summary>
	/// The quarterly dose limit for the user, Microsievert
	/// </summary>
	[Display("UserImportModel_QuarterDoseLimit", typeof(LocalizedText))]
	[Description("UserImportModel_QuarterDoseLimit_Description", typeof(LocalizedText))]
	public string QuarterDoseLimit { get; set; }

	/// <summary>
	/// The daily dose limit for the user, Microsievert
	/// </summary>
	[Display("UserImportModel_DayDoseLimit", typeof(LocalizedText))]
	[Description("UserImportModel_DayDoseLimit_Description", typeof(LocalizedText))]
	public string DayDoseLimit { get; set; }

	/// <summary>
	/// Role of user
	/// </summary>
	[Description("UserImportModel_Role_Description", typeof(LocalizedText))]
	[Display("UserImportModel_Role", typeof(LocalizedText))]
	public string Role { get; set; }
}
