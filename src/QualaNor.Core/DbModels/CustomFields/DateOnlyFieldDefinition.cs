/*
 * Builds a DateOnlyFieldValue from one imported cell. A cell holding a DateTime keeps only its
 * date part, and any other cell is parsed from its string text by CsvValueConverter.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;

namespace QualaNor.Core.DbModels.CustomFields
{
    [JSViewModel]
    public class DateOnlyFieldDefinition : CustomFieldDefinition
    {
        public override bool IsNullSupported => true;

        public override CustomFieldValue NewFieldValue(XlsCellValue cellValue)
        {
            DateOnly? convertedValue;
            if (cellValue.Value is DateTime)
            {
                var dateTimeValue = (DateTime)cellValue.Value;
                // FromDateTime drops the time of day, so a cell holding a date with a time of
                // 18:30 becomes that date alone.
                convertedValue = DateOnly.FromDateTime(dateTimeValue);
            }
            else
            {
                var valueConverter = new CsvValueConverter();
                convertedValue = valueConverter.ConvertValue<DateOnly?>(cellValue.StringValue);
            }

            var parquetResult = new DateOnlyFieldValue()
            {
                Value = convertedValue
            };

            return parquetResult;
        }
    }
}
