/*
 * Defines a custom field whose values may pick several entries from a fixed list of option
 * strings. The list is kept as a JSON string in the Options column and read and written through
 * the Options property. Update copies the list from another definition of the same type, and
 * Validate requires a non-empty list with no blank entries. NewFieldValue turns an imported cell
 * into a MultiOptionFieldValue.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.DbModels.CustomFields;

[JSViewModel]
public class MultiOptionFieldDefinition : CustomFieldDefinition
{
	string? optionsJson { get; set; }

	/// <summary>
	/// Each read deserializes a fresh array, so changing an element of the returned array does not
	/// change the stored list; assign a whole array to keep a change.
	/// </summary>
	[NotMapped]
	public string[]? Options
	{
		get { return optionsJson == null ? null : JsonConvert.DeserializeObject<string[]>(optionsJson); }
		set { optionsJson = value == null ? null : JsonConvert.SerializeObject(value); }
	}

	public override bool IsNullSupported { get { return false; } }

	public static EntityTypeBuilder<MultiOptionFieldDefinition> AddMapping(ModelBuilder modelBuilder)
	{
		EntityTypeBuilder<MultiOptionFieldDefinition> entity = modelBuilder.Entity<MultiOptionFieldDefinition>();

		entity.Property(m => m.optionsJson).HasColumnName("Options");

		return entity;
	}

	public override void Update(CustomFieldDefinition update)
	{
		base.Update(update);

		var update2 = update as MultiOptionFieldDefinition;
		if (update2 == null)
			throw new NotSupportedException($"Updating an object of type '{nameof(MultiOptionFieldDefinition)}' with an object of type '{update.GetType()}' is not supported.");

		Options = update2.Options;
	}

	public override void Validate()
	{
		base.Validate();

		if (Options == null || !Options.Any())
			throw new ValidationException(LocalizedText.MultiOptionFieldDefinition_Exception_OptionsRequired);

		if (Options.Any(m => string.IsNullOrEmpty(m)))
			throw new ValidationException(LocalizedText.MultiOptionFieldDefinition_Exception_OptionValuesRequired);
	}

	/// <summary>
	/// Splits the cell text on commas and drops empty pieces but does not trim them: "A,,B" gives
	/// ["A","B"], while "A, B" gives ["A"," B"].
	/// </summary>
	public override CustomFieldValue NewFieldValue(XlsCellValue cellValue)
	{
		var fieldValue = new MultiOptionFieldValue
		{
			SelectedOptions = cellValue.StringValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
		};

		return fieldValue;
	}
}
