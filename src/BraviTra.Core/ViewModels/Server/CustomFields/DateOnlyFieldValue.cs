/*
 * Stores a date-only custom field value as a string. Values are compared as text.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.DateOnlyFieldValue, QualaNor.Core")]
  public class DateOnlyFieldValue : CustomFieldValue {
    #region Properties

    private string? value { get; set; }
    /// <summary>
    /// `new` hides the base Value, so code that reads the value generically uses ObjectValue.
    /// </summary>
    public new string? Value { get => value; set => this.value = value; }
    [JsonIgnore]
    public override object? ObjectValue => Value;

    #endregion

    #region Methods

    /// <summary>
    /// String == is ordinal, so the same date written in two formats counts as different. The cast
    /// throws if compareTo is another value class.
    /// </summary>
    protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo) {
      return Value == ((DateOnlyFieldValue)compareTo).Value;
    }

    #endregion
  }
}
