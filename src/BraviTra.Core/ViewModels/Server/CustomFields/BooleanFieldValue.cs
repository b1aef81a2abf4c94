/*
 * Holds a boolean custom field value as a nullable bool. It exposes the value through ObjectValue
 * for generic access and compares values by equality.
 */
using Newtonsoft.Json;
using BraviTra.Core.Net;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace BraviTra.Core.ViewModels.Server.CustomFields {
  [JsonDerivedTypeContract("QualaNor.Core.DbModels.CustomFields.BooleanFieldValue, QualaNor.Core")]
  public class BooleanFieldValue : CustomFieldValue {
    #region Properties

    private bool? value { get; set; }
    /// <summary>
    /// `new` hides the base Value, so code that reads the value through the base type should use
    /// ObjectValue.
    /// </summary>
    public new bool? Value { get => value; set => this.value = value; }
    [JsonIgnore]
    public override object? ObjectValue => Value;

    #endregion

    #region Methods

    /// <summary>
    /// The cast throws InvalidCastException if compareTo is another value class. With lifted ==,
    /// two nulls count as equal.
    /// </summary>
    protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo) {
      return Value == ((BooleanFieldValue)compareTo).Value;
    }

    #endregion
  }
}
