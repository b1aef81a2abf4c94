/*
 * Defines a numeric custom field that allows empty values and carries an optional unit type name.
 * It builds NumericFieldValue instances from imported cells.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.DbModels.CustomFields;

[JSViewModel]
public class NumericFieldDefinition : CustomFieldDefinition
{
	public override bool IsNullSupported { get { return true; } }

	public string? UnitTypeName { get; set; }

	public override CustomFieldValue NewFieldValue(XlsCellValue cellValue)
	{
		double? value;

		// An empty cell yields no value.
		if (string.IsNullOrWhiteSpace(cellValue.StringValue))
		{
			value = null;
		}
		else if (cellValue.Value is double)
		{
			value = Convert.ToDouble(cellValue.StringValue);
		}
		else
		{
			var csvConverter = new CsvValueConverter();
			value = csvConverter.ConvertValue<double>(cellValue.StringValue);
		}

		var fieldValue = new NumericFieldValue
		{
			Value = value
		};

		return fieldValue;
	}

	/// <summary>
	/// Copies the base fields, then the unit type name. A definition of any other type throws
	/// NotSupportedException.
	/// </summary>
	public override void Update(CustomFieldDefinition update)
	{
		base.Update(update);

		var update2 = update as NumericFieldDefinition;
		if (update2 == null)
			throw new NotSupportedException($"Updating an object of type '{nameof(NumericFieldDefinition)}' with an object of type '{update.GetType()}' is not supported.");

		this.UnitTypeName = update2.UnitTypeName;
	}
}
