using Microsoft.AspNetCore.Http;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Modules.RoutineTesting.Resources;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public partial class CalibrationDefinitionsController
{
    /// <summary>
    /// Reads each uploaded file as a CSV table whose first row names the columns; every further
    /// row is one calibration result of the definition. The asset comes from the column named by
    /// AssetIdFieldName (the first column when no name is set) and is matched on its serial number
    /// or unique code among the definition's asset types; the calibration date comes from the
    /// column named by CalibrationDateFieldName (the 25th column when no name is set); each field
    /// of the definition comes from the column headed with its name or ID. Every file is read
    /// before anything is saved, so one bad row saves nothing.
    /// </summary>
    private void UploadCalibrationResultsInternal(IFormCollection formData, CalibrationDefinition definition)
    {
        var assetTypeIds = definition.AssetTypes.Select(m => m.AssetTypeId).ToArray();
        var lineParser = new CsvLineParser();

        foreach (var file in formData.Files)
        {
            var rows = new List<string[]>();
            using (var reader = new StreamReader(file.OpenReadStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        rows.Add(lineParser.ParseLine(line));
                    }
                }
            }

            if (rows.Count == 0)
            {
                continue;
            }

            var header = rows[0].Select(m => m?.Trim()).ToArray();
            var assetIdColumn = GetColumnIndex(header, definition.AssetIdFieldName, TABLE_COLUMN_IDENTIFIER_INDEX);
            var timestampColumn = GetColumnIndex(header, definition.CalibrationDateFieldName, TABLE_COLUMN_TIMESTAMP_INDEX);

            foreach (var row in rows.Skip(TABLE_ROW_STARTING_INDEX))
            {
                string Cell(int index) => index >= 0 && index < row.Length ? row[index]?.Trim() : null;

                var assetIdentifier = Cell(assetIdColumn);
                if (string.IsNullOrEmpty(assetIdentifier))
                {
                    throw new InvalidOperationException(string.Format(LocalizedText.CalibrationDefinition_Exception_AssetIdFieldNotFound, definition.AssetIdFieldName ?? header.ElementAtOrDefault(assetIdColumn)));
                }

                var calibrationDate = Cell(timestampColumn);
                if (string.IsNullOrEmpty(calibrationDate))
                {
                    throw new InvalidOperationException(string.Format(LocalizedText.CalibrationDefinition_Exception_CalibrationDateFieldNotFound, definition.CalibrationDateFieldName ?? header.ElementAtOrDefault(timestampColumn)));
                }

                var asset = this.db.Assets.FirstOrDefault(m => assetTypeIds.Contains(m.AssetTypeId)
                    && (m.SerialNo == assetIdentifier || m.UniqueCode == assetIdentifier));
                if (asset == null)
                {
                    throw new InvalidOperationException(string.Format(LocalizedText.CalibrationDefinition_Exception_AssetNotFound, assetIdentifier));
                }

                var result = new CalibrationResult
                {
                    ID = Guid.NewGuid(),
                    AssetId = asset.ID,
                    ProbeId = asset.ProbeId,
                    RoutineTestDefinitionId = definition.ID,
                    Timestamp = this.valueConverter.ConvertValue<DateTimeOffset>(calibrationDate),
                    // Any state but pending lets the state be worked out from the field values.
                    State = RoutineTestResultState.Passed,
                };

                foreach (var fieldDefinition in definition.RoutineTestFieldDefinitions)
                {
                    var customFieldDefinition = fieldDefinition.CustomFieldDefinition;
                    var column = Array.FindIndex(header, m =>
                        string.Equals(m, customFieldDefinition.Name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(m, fieldDefinition.ID.ToString(), StringComparison.OrdinalIgnoreCase));

                    if (column < 0)
                    {
                        if (customFieldDefinition.IsRequired)
                        {
                            throw new InvalidOperationException(string.Format(LocalizedText.CalibrationDefinition_Exception_MissingUploadFields, customFieldDefinition.Name, fieldDefinition.ID));
                        }

                        continue;
                    }

                    var text = Cell(column);
                    if (string.IsNullOrEmpty(text))
                    {
                        if (customFieldDefinition.IsRequired)
                        {
                            throw new InvalidOperationException(string.Format(LocalizedText.CalibrationDefinition_Exception_ValueNotFound, customFieldDefinition.Name));
                        }

                        continue;
                    }

                    var fieldValue = customFieldDefinition.NewFieldValue(new XlsCellValue { StringValue = text, Value = text });
                    fieldValue.CustomFieldDefinitionId = customFieldDefinition.ID;
                    fieldValue.CustomFieldDefinition = customFieldDefinition;

                    result.RoutineTestFieldValues.Add(new RoutineTestFieldValue
                    {
                        ID = Guid.NewGuid(),
                        RoutineTestFieldDefinitionId = fieldDefinition.ID,
                        RoutineTestResultId = result.ID,
                        CustomFieldValue = fieldValue,
                    });
                }

                result.State = this.assetStateManager.GetState(result);
                result.ExpiryDate = this.expiryDateCalculator.GetExpiryDate(result);

                this.db.RoutineTestResults.Add(result);
            }
        }

        this.db.SaveChanges();
    }

    /// <summary>
    /// The column headed with the given name, or the given position when no name is set. A name
    /// that heads no column gives -1, so its cells read as empty.
    /// </summary>
    private static int GetColumnIndex(string[] header, string? fieldName, int defaultIndex)
        => string.IsNullOrEmpty(fieldName)
            ? defaultIndex
            : Array.FindIndex(header, m => string.Equals(m, fieldName, StringComparison.OrdinalIgnoreCase));
}
