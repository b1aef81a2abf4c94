/*
 * Builds a BooleanFieldValue from one imported spreadsheet cell. A cell whose value is already a
 * bool is used as it is, and any other cell is converted from its string text by
 * CsvValueConverter.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.DbModels.CustomFields
{
    [JSViewModel]
    public class BooleanFieldDefinition : CustomFieldDefinition
    {
        public override bool IsNullSupported => false;

        public override CustomFieldValue NewFieldValue(XlsCellValue cellValue)
        {
            bool? convertedValue;
            // The typed bool is taken first, so a cell that already holds true or false is never
            // parsed again from its display text.
            if (cellValue.Value is bool)
            {
                convertedValue = (bool)cellValue.Value;
            }
            else
            {
                var valueConverter = new CsvValueConverter();
                convertedValue = valueConverter.ConvertValue<bool?>(cellValue.StringValue);
            }

            var parquetResult = new BooleanFieldValue()
            {
                Value = convertedValue
            };

            return parquetResult;
        }
    }
}
