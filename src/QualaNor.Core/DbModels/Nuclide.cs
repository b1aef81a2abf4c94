/*
 * Models a nuclide with a name, symbol, emission type and half-life, and derives its decay
 * constant from the half-life. The formula lives in a static compiled expression registered as the
 * default translation of DecayConstant, and the property evaluates that expression against the
 * instance. Validate checks the fields in a fixed order and throws on the first missing one.
 */
using System.Collections.Generic;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System.Linq.Expressions;
using Microsoft.Linq.Translations;
using System;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.Core.DbModels;

[JSViewModel]
[Display(nameof(Nuclide), typeof(LocalizedText))]
[CollectionDisplay("Nuclides", typeof(LocalizedText))]
public class Nuclide : DbEntity, IValidatableEntity
{
    #region Properties
    [Display(nameof(LocalizedText.Nuclide_Name), typeof(LocalizedText))]
    public string Name { get; set; }

    [Display(nameof(LocalizedText.Nuclide_Symbol), typeof(LocalizedText))]
    public string Symbol { get; set; }

    [Display(nameof(LocalizedText.Nuclide_DecayEmissionType), typeof(LocalizedText))]
    public DecayEmissionType DecayEmissionType { get; set; }

    /// <summary>
    /// Divides ln 2 by the half-life in years, giving a per-year constant: a 30-year half-life
    /// gives about 0.693 / 30 ≈ 0.0231, and a null half-life yields 0 instead.
    /// </summary>
    private static readonly CompiledExpression<Nuclide, double> decayConstantExpression =
        DefaultTranslationOf<Nuclide>.Property(m => m.DecayConstant)
            .Is(nuclide => nuclide.HalfLife == null ? 0 : Math.Log(2) / nuclide.HalfLife.Years);

    [Display(nameof(LocalizedText.Nuclide_DecayConstant), typeof(LocalizedText))]
    public double DecayConstant => decayConstantExpression.Evaluate(this);


    [Display(nameof(LocalizedText.Nuclide_HalfLife), typeof(LocalizedText))]
    public HalfLifeInterval HalfLife { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.Nuclide_Sources), typeof(LocalizedText))]
    public virtual ICollection<RadioactiveSourceNuclideRelationship> Sources { get; set; }
    #endregion

    #region Initializers
    public Nuclide()
    {
        // Starts with an empty relationship list so sources can be added to a new nuclide without
        // a null check.
        Sources = new List<RadioactiveSourceNuclideRelationship>();
    }
    #endregion

    #region Overrides
    public override string ToString()
    {
        // Returns Symbol as is, so an unset symbol gives null.
        return this.Symbol;
    }
    #endregion

    #region IValidatableEntity Implementation
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(this.Name))
        {
            throw new ValidationException(LocalizedText.Nuclide_Exception_NameRequired);
        }

        if (string.IsNullOrWhiteSpace(this.Symbol))
        {
            throw new ValidationException(LocalizedText.Nuclide_Exception_SymbolRequired);
        }

        // A half-life whose quantity is zero counts as missing, the same as a null one.
        if (this.HalfLife == null || this.HalfLife.Quantity == 0)
        {
            throw new ValidationException(LocalizedText.Nuclide_Exception_HalfLifeRequired);
        }

        if (this.DecayEmissionType == default)
        {
            throw new ValidationException(LocalizedText.Nuclide_Exception_DecayEmissionTypeRequired);
        }
    }
    #endregion
}
