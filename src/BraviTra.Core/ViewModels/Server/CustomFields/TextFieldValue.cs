/*
 * Holds a free-text custom field value. It exposes the text through ObjectValue and compares
 * values by ordinal string equality.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.TextFieldValue, QualaNor.Core")]
  public class TextFieldValue : CustomFieldValue {
    #region Properties

    private string? value { get; set; }
    /// <summary>
    /// `new` hides the base Value, so code that reads the value through the base type should use
    /// ObjectValue.
    /// </summary>
    public new string? Value { get => value; set => this.value = value; }
    [JsonIgnore]
    public override object? ObjectValue => Value;

    #endregion

    #region Methods

    protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo) {
      // The cast throws InvalidCastException if compareTo is another value class. Two nulls count
      // as equal.
      return Value == ((TextFieldValue)compareTo).Value;
    }

    #endregion
  }
}
