/*
 * Holds a nullable number for a numeric custom field. It is mapped to the NumericValue column
 * through the private value property that backs Value.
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
public class NumericFieldValue : CustomFieldValue
{
	double? value { get; set; }

	[NotMapped]
	[Description("NumericFieldValue_Value_Description", typeof(LocalizedText))]
	public double? Value
	{
		get { return value; }
		set { this.value = value; }
	}

	[JsonIgnore]
	[NotMapped]
	public override object? ObjectValue => Value;

	public override void Validate()
	{
		base.Validate();

		// With no attached definition, only the base checks run; with a required definition, a
		// null number fails.
		if (CustomFieldDefinition != null)
		{
			if (CustomFieldDefinition.IsRequired)
			{
				if (!value.HasValue)
					throw new ValidationException(string.Format(LocalizedText.NumericFieldValue_Exception_ValueRequired, CustomFieldDefinition.Name));
			}
		}
	}

	public static EntityTypeBuilder<NumericFieldValue> AddMapping(ModelBuilder modelBuilder)
	{
		EntityTypeBuilder<NumericFieldValue> entity = modelBuilder.Entity<NumericFieldValue>();

		entity.Property(m => m.value).HasColumnName("NumericValue");

		return entity;
	}

	/// <summary>
	/// Plain nullable double equality: two nulls are equal, null never equals a number, and NaN
	/// never equals anything, itself included.
	/// </summary>
	protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo)
	{
		return Value == ((NumericFieldValue)compareTo).Value;
	}
}
