/*
 * Models a user's medical examination record and the join rows that tie it to fitness categories,
 * each with an optional remark. UserMedical.Validate checks the user, the dates and that no
 * category repeats. Each join row has its own Validate, which checks the category id and a remark
 * where the category demands one. The record's Validate does not call the join rows' Validate, so
 * each needs its own call.
 */
using Sylenix;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels;

#region UserMedical

[JSViewModel]
[Display(nameof(LocalizedText.UserMedical), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.UserMedicals), typeof(LocalizedText))]
public class UserMedical : DbEntity, IValidatableEntity
{
    public UserMedical()
    {
        // Starting with an empty list lets Validate group it and lets callers add rows without a
        // null check.
        FitnessCategories = new List<UserMedicalFitnessCategoryRelationship>();
    }

    #region Navigation Properties

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserMedical_User), typeof(LocalizedText))]
    public virtual User User { get; set; } = null!;

    public Guid UserId { get; set; }

    #endregion // Navigation Properties

    [Display(nameof(LocalizedText.UserMedical_MedicalExamType), typeof(LocalizedText))]
    public MedicalExamType ExamType { get; set; }

    public string? Comment { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.UserMedical_FitnessCategories), typeof(LocalizedText))]
    public virtual ICollection<UserMedicalFitnessCategoryRelationship> FitnessCategories { get; set; }

    [Display(nameof(LocalizedText.UserMedical_ExaminationDate), typeof(LocalizedText))]
    public DateOnly ExaminationDate { get; set; }

    [Display(nameof(LocalizedText.UserMedical_ExaminationExpiryDate), typeof(LocalizedText))]
    public DateOnly ExaminationExpiryDate { get; set; }

    [Display(nameof(LocalizedText.UserMedical_DeemedDate), typeof(LocalizedText))]
    public DateOnly DeemedDate { get; set; }

    #region Methods

    /// <summary>
    /// If User is not loaded, the interpolation renders it as empty text, giving just the exam type
    /// followed by ": ".
    /// </summary>
    public override string ToString() => $"{ExamType.ToDisplayString()}: {User}";

    /// <summary>
    /// Checks run in order and stop at the first failure. DateOnly.MinValue marks an unset date
    /// because default(DateOnly) equals it.
    /// </summary>
    public void Validate()
    {
        if (UserId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_UserRequired);
        }

        if (ExaminationDate == DateOnly.MinValue)
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_ExaminationDateRequired);
        }

        if (DeemedDate == DateOnly.MinValue)
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_DeemedDateRequired);
        }

        // Compares against today's UTC date. An exam entered with today's local date can therefore
        // be rejected while UTC is still on the previous day.
        if (ExaminationDate > DateOnly.FromDateTime(DateTime.UtcNow))
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_ExaminationDateInFuture);
        }

        // DeemedDate is only required to be set; it is never compared with the other two dates.
        if (ExaminationExpiryDate == DateOnly.MinValue)
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_ExaminationExpiryDateRequired);
        }

        // An expiry on the same day as the examination is allowed; only a strictly earlier date
        // fails.
        if (ExaminationExpiryDate < ExaminationDate)
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_ExaminationExpiryDateBeforeExaminationDate);
        }

        // Two rows with the same FitnessCategoryId form a group of count 2 and trigger the error.
        // Only rows present in the in-memory collection are seen.
        if (FitnessCategories.GroupBy(m => m.FitnessCategoryId).Any(g => g.Count() > 1))
        {
            throw new ValidationException(LocalizedText.UserMedical_Exception_DuplicateFitnessCategories);
        }
    }

    #endregion // Methods
}

[JSViewModel]
public class UserMedicalFitnessCategoryRelationship : DbEntity, IValidatableEntity
{
    #region Navigation Properties

    public Guid UserMedicalId { get; set; }

    [JsonIgnore]
    public virtual UserMedical UserMedical { get; set; } = null!;

    public Guid FitnessCategoryId { get; set; }

    [JsonIgnore]
    public virtual FitnessCategory FitnessCategory { get; set; } = null!;

    #endregion // Navigation Properties

    [Display(nameof(LocalizedText.UserMedicalFitnessCategoryRelationship_Remark), typeof(LocalizedText))]
    public string? Remark { get; set; }

    #region Methods

    public override string ToString()
    {
        // Falls back to the base text when either navigation is not loaded.
        if (UserMedical != null && FitnessCategory != null)
        {
            return $"{UserMedical} {FitnessCategory}";
        }

        return base.ToString();
    }

    /// <summary>
    /// UserMedicalId is not checked here.
    /// </summary>
    public void Validate()
    {
        if (FitnessCategoryId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.UserMedicalFitnessCategoryRelationship_Exception_MissingFitnessCategory);
        }

        // The remark rule applies only when the FitnessCategory navigation is loaded. With just
        // FitnessCategoryId set, a missing remark passes.
        if (FitnessCategory != null && FitnessCategory.IsCommentRequired)
        {
            if (string.IsNullOrWhiteSpace(Remark))
            {
                throw new ValidationException(LocalizedText.UserMedicalFitnessCategoryRelationship_Exception_RemarkRequired);
            }
        }
    }

    #endregion // Methods
}

#endregion // UserMedical
