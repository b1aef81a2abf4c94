/*
 * Defines a boolean custom field. Nulls are not allowed, so each value it creates starts as true.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.BooleanFieldDefinition, QualaNor.Core")]
  public class BooleanFieldDefinition : CustomFieldDefinition {
    #region Properties

    public override bool IsNullSupported { get; } = false;
    /// <summary>
    /// The cell value is ignored, so every new value is true, whatever the cell holds.
    /// </summary>
    public override CustomFieldValue NewFieldValue(XlsCellValue cellValue) => new BooleanFieldValue() { Value = true };

    #endregion
  }
}
