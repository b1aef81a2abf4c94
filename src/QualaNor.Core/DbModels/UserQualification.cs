/*
 * Records that a user holds a qualification type from a given date, with an optional manual
 * expiry. ExpiryDate, IsActive and IsExpired are not stored. Each is a static expression
 * registered with DefaultTranslationOf and evaluated in memory through Evaluate, so the same rule
 * can also be translated inside LINQ queries. IsActive and IsExpired both build on ExpiryDate,
 * which depends on the Type navigation being loaded. Validate checks the required ids and the
 * qualification date.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels;

#region UserQualification

[JSViewModel]
[Display(nameof(LocalizedText.UserQualification), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.UserQualifications), typeof(LocalizedText))]
public class UserQualification : DbEntity, IValidatableEntity
{
    #region Navigation Properties

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserQualification_User), typeof(LocalizedText))]
    public virtual User User { get; set; } = null!;

    public Guid UserId { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserQualification_Type), typeof(LocalizedText))]
    public virtual QualificationType Type { get; set; } = null!;

    public Guid TypeId { get; set; } 

    #endregion // Navigation Properties

    /// <summary>
    /// Used only when the type's PeriodType is Manual; otherwise it has no effect on ExpiryDate.
    /// </summary>
    [Display(nameof(LocalizedText.UserQualification_ManualExpiryDate), typeof(LocalizedText))]
    public DateTimeOffset? ManualExpiryDate { get; set; }

    [Display(nameof(LocalizedText.UserQualification_DateQualified), typeof(LocalizedText))]
    public DateTimeOffset DateQualified { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserQualification_ExpiryDate), typeof(LocalizedText))]
    public DateTimeOffset? ExpiryDate => expiryDateExpression.Evaluate(this);

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserQualification_IsActive), typeof(LocalizedText))]
    public bool IsActive => isActiveExpression.Evaluate(this);

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserQualification_IsExpired), typeof(LocalizedText))]
    public bool IsExpired => IsExpiredExpression.Evaluate(this);

    #region Methods

    public override string ToString() => $"{Type}: {User}";

    public void Validate()
    {
        if (UserId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.UserQualification_Exception_UserRequired);
        }

        if (TypeId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.UserQualification_Exception_TypeRequired);
        }

        // default is DateTimeOffset.MinValue with zero offset and is treated as unset.
        if (DateQualified == default)
        {
            throw new ValidationException(LocalizedText.UserQualification_Exception_DateQualifiedRequired);
        }

        // Compares instants, so a time later today is already rejected. ManualExpiryDate is not
        // compared with DateQualified.
        if (DateQualified > DateTimeOffset.UtcNow)
        {
            throw new ValidationException(LocalizedText.UserQualification_Exception_DateQualifiedInFuture);
        }
    }

    #endregion // Methods

    #region Expressions

    /// <summary>
    /// A Manual type with a manual date yields that date. An Automatic type with an
    /// ExpirationPeriod yields DateQualified plus the period, so qualifying at T with a 30-day
    /// period expires at T+30 days. Anything else yields null, meaning no expiry: an unloaded Type,
    /// a Manual type with no manual date, or an Automatic type with no period.
    /// </summary>
    private static readonly CompiledExpression<UserQualification, DateTimeOffset?> expiryDateExpression
        = DefaultTranslationOf<UserQualification>.Property(m => m.ExpiryDate).Is(userQualification =>
            userQualification.Type != null &&
            userQualification.Type.PeriodType == QualificationPeriodType.Manual &&
            userQualification.ManualExpiryDate.HasValue
            ? userQualification.ManualExpiryDate
            : userQualification.Type != null &&
            userQualification.Type.PeriodType == QualificationPeriodType.Automatic &&
            userQualification.Type.ExpirationPeriod != null
            ? userQualification.DateQualified.Add(userQualification.Type.ExpirationPeriod.ToTimeSpan())
            : null);

    /// <summary>
    /// Active means the qualification date has arrived, there is no expiry or now is at or before
    /// it, and IsDeleted is false. A null expiry counts as never expiring, so an unloaded Type
    /// makes an expiring qualification look active.
    /// </summary>
    private static readonly CompiledExpression<UserQualification, bool> isActiveExpression
        = DefaultTranslationOf<UserQualification>.Property(m => m.IsActive).Is(userQualification =>
            userQualification.DateQualified <= DateTimeOffset.UtcNow &&
            (!userQualification.ExpiryDate.HasValue || DateTimeOffset.UtcNow <= userQualification.ExpiryDate.Value) &&
            !userQualification.IsDeleted);

    /// <summary>
    /// Expired only when an expiry exists and is strictly in the past. At the exact expiry instant
    /// IsActive is still true and IsExpired false. IsDeleted does not affect this value.
    /// </summary>
    private static readonly CompiledExpression<UserQualification, bool> IsExpiredExpression
        = DefaultTranslationOf<UserQualification>.Property(m => m.IsExpired).Is(userQualification =>
            userQualification.ExpiryDate.HasValue && userQualification.ExpiryDate.Value < DateTimeOffset.UtcNow);

    #endregion // Expressions
}

#endregion // UserQualification
