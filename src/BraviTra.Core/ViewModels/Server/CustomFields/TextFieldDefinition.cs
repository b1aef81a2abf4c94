/*
 * Defines a free-text custom field that allows nulls. New values it creates start empty.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.TextFieldDefinition, QualaNor.Core")]
  public class TextFieldDefinition : CustomFieldDefinition {
    #region Properties

    public override bool IsNullSupported { get; } = true;
    /// <summary>
    /// The cell value is ignored, and the new value's Value stays null.
    /// </summary>
    public override CustomFieldValue NewFieldValue(XlsCellValue cellValue) => new TextFieldValue();

    #endregion
  }
}
