/*
 * Dose totals tied to a single activity. The base class rejects negative doses, and this class
 * adds the rule that an activity must be assigned.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using Sylenix.Observable.Interfaces;
using System;
using System.Linq.Expressions;
using QualaNor.Core.Database;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using QualaNor.SensorTypes.Units;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.Core.DbModels.DoseSummaries
{
    [JSViewModel]
    [Display(nameof(LocalizedText.ActivityDoseSummary), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.ActivityDoseSummaries), typeof(LocalizedText))]
    public class ActivityDoseSummary : DoseSummary, IValidatableEntity
    {
        #region Public Properties

        public Guid ActivityId { get; set; }
        #endregion Public Properties

        #region Public Methods

        public override void Validate()
        {
            base.Validate();
            // Guid.Empty means no activity was set. The base dose checks run first, so a record
            // with a negative dose and no activity reports the dose error.
            if (ActivityId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.ActivityDoseSummary_Exception_ActivityId_Required);
            }
        }
        #endregion Public Methods
    }
}
