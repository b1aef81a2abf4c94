/*
 * Holds the text of a free-text custom field. It is mapped to the TextValue column through the
 * private value property behind Value.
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
public class TextFieldValue : CustomFieldValue
{
	string? value { get; set; }

	[NotMapped]
	[Description("TextFieldValue_Value_Description", typeof(LocalizedText))]
	public string? Value
	{
		get { return value; }
		set { this.value = value; }
	}


	[JsonIgnore]
	[NotMapped]
	public override object ObjectValue => Value;

	public override void Validate()
	{
		base.Validate();

		// A value with no attached definition passes once the base checks succeed.
		if (CustomFieldDefinition != null)
		{
			// A required field rejects both null and empty text; whitespace-only text such as "  "
			// passes.
			if (CustomFieldDefinition.IsRequired && string.IsNullOrEmpty(Value))
				throw new ValidationException(string.Format(LocalizedText.TextFieldValue_Exception_ValueRequired, CustomFieldDefinition.Name));
		}
	}

	public static EntityTypeBuilder<TextFieldValue> AddMapping(ModelBuilder modelBuilder)
	{
		EntityTypeBuilder<TextFieldValue> entity = modelBuilder.Entity<TextFieldValue>();

		entity.Property(m => m.value).HasColumnName("TextValue");

		return entity;
	}

	/// <summary>
	/// Exact ordinal comparison in which null equals only null. The cast requires compareTo to be a
	/// TextFieldValue.
	/// </summary>
	protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo)
	{
		return Value == ((TextFieldValue)compareTo).Value;
	}
}
