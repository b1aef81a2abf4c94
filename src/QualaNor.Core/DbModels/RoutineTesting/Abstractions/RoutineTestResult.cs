/*
 * Defines the common shape of one recorded run of a routine test against an asset. It records when
 * the run happened, its state, an optional expiry date, the captured field values and comments,
 * and an optional user. Validate checks only that the asset and definition keys are set, without
 * loading either entity.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.DbModels.RoutineTesting.Abstractions
{
    public abstract class RoutineTestResult : DbEntity, IValidatableEntity
    {
        /// <summary>
        /// Collections start empty rather than null so field values and comments can be added
        /// straight away.
        /// </summary>
        public RoutineTestResult()
        {
            RoutineTestFieldValues = new List<RoutineTestFieldValue>();
            Comments = new List<DbEntityComment>();
        }

        [Display(nameof(LocalizedText.RoutineTestResult_Timestamp), typeof(LocalizedText))]
        public DateTimeOffset Timestamp { get; set; }
        [Display(nameof(LocalizedText.RoutineTestResult_State), typeof(LocalizedText))]
        public RoutineTestResultState State { get; set; }
        public Guid RoutineTestDefinitionId { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestResult_RoutineTestDefinition), typeof(LocalizedText))]
        public virtual RoutineTestDefinition RoutineTestDefinition { get; set; }
        public Guid AssetId { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestResult_Asset), typeof(LocalizedText))]
        public virtual Asset Asset { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestResult_RoutineTestFieldValues), typeof(LocalizedText))]
        public virtual ICollection<RoutineTestFieldValue> RoutineTestFieldValues { get; set; }
        [Display(nameof(LocalizedText.RoutineTestResult_ExpiryDate), typeof(LocalizedText))]
        public DateTimeOffset? ExpiryDate { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestResult_Comments), typeof(LocalizedText))]
        public virtual ICollection<DbEntityComment> Comments { get; set; }
        /// <summary>
        /// Nullable, so a result can exist with no user attached.
        /// </summary>
        public Guid? UserId { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestResult_User), typeof(LocalizedText))]
        public virtual User User { get; set; }

        /// <summary>
        /// DateTimeOffset.ToString() uses the current culture, so the text differs between locales.
        /// </summary>
        public override string ToString()
        {
            return Timestamp.ToString();
        }

        public void Validate()
        {
            // Checks the key values, not the navigations; Guid.Empty stands for an unset key.
            if (AssetId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.RoutineTestResult_Exception_AssetRequired);
            }

            if (RoutineTestDefinitionId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.RoutineTestResult_Exception_RoutineTestDefinitionRequired);
            }
        }
    }
}
