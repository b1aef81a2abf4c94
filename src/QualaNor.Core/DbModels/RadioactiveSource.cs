/*
 * Models a radioactive source asset whose activity is computed by exponential decay of the initial
 * activity in each nuclide link row, summed over all links. CurrentActivity and
 * EffectiveExpiryDate are built from static expressions, and GetActivityAtTargetDate repeats the
 * activity formula for a chosen date instead of now. Validate runs the base asset checks first,
 * then checks dates, working life, registration and the sealed-source flag, and throws on the
 * first rule broken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Core.DbModels.Abstract;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents the model for Radioactive Sources.
/// </summary>
[JSViewModel]
[Display(nameof(RadioactiveSource), typeof(QualaNor.Core.Resources.LocalizedText))]
[CollectionDisplay(nameof(RadioactiveSources), typeof(QualaNor.Core.Resources.LocalizedText))]
public class RadioactiveSource: Asset
{
    /// <summary>
    /// Children and Nuclides start empty so that Any and Sum in the activity code work on a new
    /// instance; WorkingLifeExtensions is left null, which is why the expiry expression checks it
    /// for null.
    /// </summary>
    public RadioactiveSource()
    {
        Children = new List<RadioactiveSource>();
        Nuclides = new List<RadioactiveSourceNuclideRelationship>();
    }

    [JsonIgnore]
    [Display(nameof(RadioactiveSource_RadioactiveSourceType), typeof(QualaNor.Core.Resources.LocalizedText))]
    public SensorTypes.RadioactiveSource.RadioactiveSourceType RadioactiveSourceType 
    { 
        // This is an explicit cast, so it throws when AssetType holds a different type; Validate
        // uses a pattern match instead for that reason.
        get => (SensorTypes.RadioactiveSource.RadioactiveSourceType)AssetType; 
    }

    [JsonIgnore]
    [Display(nameof(RadioactiveSource_Nuclides), typeof(QualaNor.Core.Resources.LocalizedText))]
    public virtual ICollection<RadioactiveSourceNuclideRelationship> Nuclides { get; set; }

    [Display(nameof(RadioactiveSource_Form), typeof(QualaNor.Core.Resources.LocalizedText))]
    public RadioactiveSourceForm Form { get; set; }

    [Display(nameof(RadioactiveSource_WorkingLifeYears), typeof(QualaNor.Core.Resources.LocalizedText))]
    public double WorkingLifeYears { get; set; }

    [Display(nameof(RadioactiveSource_InitialActivityDate), typeof(QualaNor.Core.Resources.LocalizedText))]
    [ObservableDbMapping(nameof(CurrentActivity), false)]
    public DateTimeOffset InitialActivityDate { get; set; }

    [Display(nameof(RadioactiveSource_ManufactureDate), typeof(QualaNor.Core.Resources.LocalizedText))]
    public DateTimeOffset ManufactureDate { get; set; }

    [Display(nameof(RadioactiveSource_IsHighActivitySealedSource), typeof(QualaNor.Core.Resources.LocalizedText))]
    public bool? IsHighActivitySealedSource { get; set; }

    [Display(nameof(RadioactiveSource_Owner), typeof(QualaNor.Core.Resources.LocalizedText))]
    public string Owner { get; set; }

    [Display(nameof(RadioactiveSource_IsRegistrationRequired), typeof(QualaNor.Core.Resources.LocalizedText))]
    public bool IsRegistrationRequired { get; set; }

    [Display(nameof(RadioactiveSource_RegistrationDetails), typeof(QualaNor.Core.Resources.LocalizedText))]
    public string RegistrationDetails { get; set; }

    [JsonIgnore]
    [Display(nameof(RadioactiveSource_Parent), typeof(QualaNor.Core.Resources.LocalizedText))]
    public virtual RadioactiveSource Parent { get; set; }

    public Guid? ParentId { get; set; }

    [JsonIgnore]
    [Display(nameof(RadioactiveSource_Children), typeof(QualaNor.Core.Resources.LocalizedText))]
    public virtual ICollection<RadioactiveSource> Children { get; set; }

    [JsonIgnore]
    [Display(nameof(RadioactiveSource_WorkingLifeExtensions), typeof(QualaNor.Core.Resources.LocalizedText))]
    public virtual ICollection<RadioactiveSourceWorkingLifeExtension> WorkingLifeExtensions { get; set; }

    [Display(nameof(RadioactiveSource_BaseExpiryDate), typeof(QualaNor.Core.Resources.LocalizedText))]
    public DateTimeOffset BaseExpiryDate { get; set; }

    [SensorTypes.Attributes.UnitType(typeof(SensorTypes.Units.Radioactivity))]
    [Display(nameof(RadioactiveSource_CurrentActivity), typeof(QualaNor.Core.Resources.LocalizedText))]
    public double CurrentActivity
    {
        // Evaluates the compiled form of the expression below against this instance, reading
        // DateTimeOffset.UtcNow, so the value changes on every read.
        get => currentActivityExpression.Evaluate(this);
    }

    public const double DAYS_IN_YEAR = 365.2422;

    /// <summary>
    /// Registered as the translation of CurrentActivity so it can also be used in queries. It
    /// returns 0 when there are no nuclides or when any Nuclide navigation is not loaded. Elapsed
    /// time is in years (days / DAYS_IN_YEAR), so DecayConstant is applied per year: an initial
    /// activity of 1000 with a constant of 0.1 after 10 years gives 1000 × e^-1 ≈ 368.
    /// </summary>
    private static readonly CompiledExpression<RadioactiveSource, double> currentActivityExpression =
        DefaultTranslationOf<RadioactiveSource>.Property(m => m.CurrentActivity).Is(
            radioactiveSource =>
                (radioactiveSource.Nuclides.Any() && radioactiveSource.Nuclides.All(m => m.Nuclide != null)) ? 
                    radioactiveSource.Nuclides.Sum(r => r.InitialActivity * Math.Exp(-r.Nuclide.DecayConstant * ((DateTimeOffset.UtcNow - radioactiveSource.InitialActivityDate).TotalDays / DAYS_IN_YEAR))) : 
                    0d
        );

    [Display(nameof(RadioactiveSource_EffectiveExpiryDate), typeof(QualaNor.Core.Resources.LocalizedText))]
    public DateTimeOffset EffectiveExpiryDate
    {
        get => effectiveExpiryDateExpression.Evaluate(this);
    }

    /// <summary>
    /// The latest extension EndDate wins outright, even when it is earlier than BaseExpiryDate; the
    /// base date is used only when there are no extensions.
    /// </summary>
    private static readonly CompiledExpression<RadioactiveSource, DateTimeOffset> effectiveExpiryDateExpression =
        DefaultTranslationOf<RadioactiveSource>.Property(m => m.EffectiveExpiryDate).Is(
            radioactiveSource =>
                radioactiveSource.WorkingLifeExtensions != null && radioactiveSource.WorkingLifeExtensions.Any() ?
                    radioactiveSource.WorkingLifeExtensions.Max(m => m.EndDate) :
                    radioactiveSource.BaseExpiryDate
        );

    [Display(nameof(RadioactiveSource_WorkingLifeEndDateOverride), typeof(QualaNor.Core.Resources.LocalizedText))]
    public DateTimeOffset? WorkingLifeEndDateOverride { get; set; }

    /// <summary>
    /// Returns the activity in Bq at a particular date, only if InitialActivity and 
    /// Half Life are available for each nuclide
    /// </summary>
    public double GetActivityAtTargetDate(DateTimeOffset targetDate)
    {
        // Same guard and formula as the CurrentActivity expression, with targetDate in place of
        // now; a target before InitialActivityDate gives negative elapsed time, so the result
        // exceeds the initial total.
        double result = 0;
        if (Nuclides.Any() && Nuclides.All(m => m.Nuclide != null))
        {
            result = Nuclides.Sum(m => m.InitialActivity * Math.Exp(-m.Nuclide.DecayConstant * ((targetDate - InitialActivityDate).TotalDays / DAYS_IN_YEAR)));
        }
        return result;
    }

    public override void Validate()
    {
        base.Validate();

        // Two unset dates are equal and pass this check, so they fall through to the required-date
        // checks below.
        if (InitialActivityDate < ManufactureDate)
        {
            throw new ValidationException(RadioactiveSource_Exception_InitialActivityDateAfterManufactureDate);
        }

        // A default DateTimeOffset is far earlier than the Unix epoch, so an unset date fails
        // here.
        if (InitialActivityDate <= DateTimeOffset.UnixEpoch)
        {
            throw new ValidationException(RadioactiveSource_Exception_InitialActivityDateRequired);
        }

        if (ManufactureDate <= DateTimeOffset.UnixEpoch)
        {
            throw new ValidationException(RadioactiveSource_Exception_ManufactureDateRequired);
        }

        // Only exactly zero, the unset default, is rejected.
        if (WorkingLifeYears == 0)
        {
            throw new ValidationException(RadioactiveSource_Exception_WorkingLifeYearsRequired);
        }

        if (IsRegistrationRequired && string.IsNullOrEmpty(RegistrationDetails))
        {
            throw new ValidationException(RadioactiveSource_Exception_RegistrationDetailsRequired);
        }

        // The high-activity flag must be set only for sealed source types; if AssetType is not a
        // RadioactiveSourceType, this check is skipped.
        if (AssetType is SensorTypes.RadioactiveSource.RadioactiveSourceType radioactiveSourceType && radioactiveSourceType.IsSealed)
        {
            if (IsHighActivitySealedSource == null)
            {
                throw new ValidationException(RadioactiveSource_Exception_IsHighActivitySealedSourceRequired);
            }
        }
    }
}
