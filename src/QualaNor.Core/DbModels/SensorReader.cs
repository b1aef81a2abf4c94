/*
 * Represents a sensor reader device within a managed scope. It belongs to exactly one Zone and one
 * AccessToken through its required foreign-key ids. ToString shows the reader's name, and Validate
 * rejects a null, empty or whitespace-only name.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using System;

[JSViewModel]
public class SensorReader : ScopeManagedEntity, IValidatableEntity
{
  [Display(nameof(LocalizedText.SensorReader_Name), typeof(LocalizedText))]
  public string? Name { get; set; }

  [Display(nameof(LocalizedText.SensorReader_SerialNo), typeof(LocalizedText))]
  public string? SerialNo { get; set; }

  [JsonIgnore]
  [Display(nameof(LocalizedText.SensorReader_Zone), typeof(LocalizedText))]
  public virtual Zone Zone { get; set; } = null!;

  public Guid ZoneId { get; set; }

  [JsonIgnore]
  public virtual AccessToken AccessToken { get; set; } = null!;

  public Guid AccessTokenId { get; set; }

  public override string? ToString() => Name;

  public void Validate()
  {
    if (string.IsNullOrWhiteSpace(Name))
      throw new ValidationException(LocalizedText.SensorReader_Exception_SensorReadersNeedName);
  }
}
