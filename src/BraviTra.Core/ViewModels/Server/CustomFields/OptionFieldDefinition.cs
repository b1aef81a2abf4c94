/*
 * Defines a choice field whose allowed options are kept as a JSON string. Nulls are not allowed,
 * so new values start with the first option.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System.Linq;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.OptionFieldDefinition, QualaNor.Core")]
  public class OptionFieldDefinition : CustomFieldDefinition {
    #region Properties

    private string? optionsJson { get; set; }
    /// <summary>
    /// Each get deserializes a new array, so editing an element of a returned array changes
    /// nothing. To change the options, assign a whole new array.
    /// </summary>
    public string[]? Options { get => optionsJson == null ? null : JsonConvert.DeserializeObject<string[]>(optionsJson); set => optionsJson = value == null ? null : JsonConvert.SerializeObject(value); }
    public override bool IsNullSupported { get; } = false;
    /// <summary>
    /// If Options is null, FirstOrDefault throws ArgumentNullException. If it is an empty array,
    /// SelectedOption becomes null.
    /// </summary>
    public override CustomFieldValue NewFieldValue(XlsCellValue cellValue) => new OptionFieldValue() { SelectedOption = Options!.FirstOrDefault() };

    #endregion
  }
}
