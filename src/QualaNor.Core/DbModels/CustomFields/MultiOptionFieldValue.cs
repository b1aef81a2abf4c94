/*
 * Holds the options chosen for a multi-option custom field, stored as a JSON string array in the
 * SelectedOptions column. Validate checks the choices against the attached definition, and value
 * equality compares the raw JSON text.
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
public class MultiOptionFieldValue : CustomFieldValue
{
	string? selectedOptionsJson { get; set; }

	[Description("MultiOptionFieldValue_SelectedOptions_Description", typeof(LocalizedText))]
	[NotMapped]
	public string[]? SelectedOptions
	{
		// A null or empty column reads as an empty array, so the loop in Validate can run over it
		// without a null check.
		get { return string.IsNullOrEmpty(selectedOptionsJson) ? [] : JsonConvert.DeserializeObject<string[]>(selectedOptionsJson); }
		set { selectedOptionsJson = value == null ? null : JsonConvert.SerializeObject(value); }
	}

	[JsonIgnore]
	[NotMapped]
	public override object? ObjectValue => SelectedOptions;

	public static EntityTypeBuilder<MultiOptionFieldValue> AddMapping(ModelBuilder modelBuilder)
	{
		EntityTypeBuilder<MultiOptionFieldValue> entity = modelBuilder.Entity<MultiOptionFieldValue>();

		entity.Property(m => m.selectedOptionsJson).HasColumnName("SelectedOptions");

		return entity;
	}

	public override void Validate()
	{
		base.Validate();

		if (CustomFieldDefinition != null)
		{
			if (CustomFieldDefinition.IsRequired && (SelectedOptions == null || !SelectedOptions.Any()))
				throw new ValidationException(string.Format(LocalizedText.MultiOptionFieldValue_Exception_ValueRequired, CustomFieldDefinition.Name));

			// The cast requires the attached definition to be a MultiOptionFieldDefinition. Each
			// selected entry must match an option exactly, including case.
			var def2 = (MultiOptionFieldDefinition)CustomFieldDefinition;
			foreach (var option in SelectedOptions)
			{
				if (!def2.Options.Contains(option))
					throw new ValidationException(string.Format(LocalizedText.MultiOptionFieldValue_Exception_InvalidSelectedOption, option));
			}
		}
	}

	/// <summary>
	/// Compares the serialized text, so order counts: ["A","B"] and ["B","A"] are different values.
	/// </summary>
	protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo)
	{
		return selectedOptionsJson == ((MultiOptionFieldValue)compareTo).selectedOptionsJson;
	}
}
