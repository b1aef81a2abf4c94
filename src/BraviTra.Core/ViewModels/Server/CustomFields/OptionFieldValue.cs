/*
 * Holds the option picked for a choice field. Values compare by the selected option's text.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.OptionFieldValue, QualaNor.Core")]
  public class OptionFieldValue : CustomFieldValue {
    #region Properties

    public string? SelectedOption { get; set; }
    [JsonIgnore]
    public override object? ObjectValue => SelectedOption;

    #endregion

    #region Methods

    protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo) {
      // The comparison is ordinal and case-sensitive. The cast throws if compareTo is not an
      // OptionFieldValue.
      return SelectedOption == ((OptionFieldValue)compareTo).SelectedOption;
    }

    #endregion
  }
}
