/*
 * Describes an occupational category with a numeric code, a description and an enabled flag that
 * defaults to on. Validate accepts codes from 0 to 999 inclusive and requires a non-blank
 * description, checking the code first.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels;

[JSViewModel]
[Display(nameof(OccupationalCategory), typeof(LocalizedText))]
[CollectionDisplay("OccupationalCategories", typeof(LocalizedText))]
public class OccupationalCategory : DbEntity, IValidatableEntity
{
    #region Properties
    [Display(nameof(LocalizedText.OccupationalCategory_Code), typeof(LocalizedText))]
    public int Code { get; set; }

    [Display(nameof(LocalizedText.OccupationalCategory_Description), typeof(LocalizedText))]
    public string Description { get; set; }

    [Display(nameof(LocalizedText.OccupationalCategory_IsEnabled), typeof(LocalizedText))]
    public bool IsEnabled { get; set; }
    #endregion

    #region Initializers
    public OccupationalCategory()
    {
        // New categories are enabled unless a caller sets otherwise.
        IsEnabled = true;
    }
    #endregion

    #region IValidatableEntity Implementation
    public void Validate()
    {
        // Both bounds are inclusive: 0 and 999 pass, while -1 and 1000 throw.
        if(Code < 0 || Code > 999)
            throw new ValidationException(LocalizedText.OccupationalCategory_Exception_CodeOutOfRange);

        if (string.IsNullOrWhiteSpace(this.Description))
        {
            throw new ValidationException(LocalizedText.OccupationalCategory_Exception_DescriptionRequired);
        }
    }
    #endregion
}
