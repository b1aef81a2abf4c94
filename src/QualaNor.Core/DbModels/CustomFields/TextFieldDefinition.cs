/*
 * Defines a free-text custom field that allows empty values. It copies the imported cell's text
 * unchanged into a new TextFieldValue and adds no checks beyond the base class.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.DbModels.CustomFields;

[JSViewModel]
public class TextFieldDefinition : CustomFieldDefinition
{
	public override bool IsNullSupported { get { return true; } }

	public override CustomFieldValue NewFieldValue(XlsCellValue cellValue)
	{
		var fieldValue = new TextFieldValue
		{
			Value = cellValue.StringValue
		};

		return fieldValue;
	}
}
