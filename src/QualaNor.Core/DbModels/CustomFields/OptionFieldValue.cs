/*
 * Holds the single option chosen for an option custom field, stored directly in its SelectedOption
 * column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.DbModels.CustomFields;

[JSViewModel]
public class OptionFieldValue : CustomFieldValue
{
	[Description("OptionFieldValue_SelectedOption_Description", typeof(LocalizedText))]
	public string? SelectedOption { get; set; }

	[JsonIgnore]
	[NotMapped]
	public override object? ObjectValue => SelectedOption;

	public override void Validate()
	{
		base.Validate();

		if (CustomFieldDefinition != null)
		{
			if (CustomFieldDefinition.IsRequired && string.IsNullOrEmpty(SelectedOption))
				throw new ValidationException(string.Format(LocalizedText.OptionFieldValue_Exception_ValueRequired, CustomFieldDefinition.Name));

			// The definition must be an OptionFieldDefinition. A null choice skips the list check,
			// but an empty string must still appear among the options, which the definition's own
			// Validate does not allow.
			var def2 = (OptionFieldDefinition)CustomFieldDefinition;
			if (SelectedOption != null && !def2.Options.Contains(SelectedOption))
				throw new ValidationException(string.Format(LocalizedText.OptionFieldValue_Exception_InvalidSelectedOption, SelectedOption));
		}
	}

	/// <summary>
	/// Ordinal string comparison, so any difference in case or spacing makes two values unequal.
	/// </summary>
	protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo)
	{
		return SelectedOption == ((OptionFieldValue)compareTo).SelectedOption;
	}
}
