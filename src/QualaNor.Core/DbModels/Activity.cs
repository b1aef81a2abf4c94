/*
 * Database entity for a task, shown as Task, that ties together an asset type, an optional zone
 * and sensor settings, a date window, optional Hp10 and Hp07 dose limits and an RWP file. A LINQ
 * translation, registered once in the static constructor, lets SensorType be derived from
 * AssetType both inside queries and on loaded objects. Validate enforces the name-or-code rule and
 * the positive-limit rules, and GetDoseLimit packages the two limits into one value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.Observable.Validation;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels.Abstract;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [TableDisplay("Task")]
    [Display(nameof(LocalizedText.Activity), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Activities), typeof(LocalizedText))]
    public class Activity : ScopeManagedEntity, IValidatableEntity
    {
        private static readonly Microsoft.Linq.Translations.CompiledExpression<Activity, SensorType>
            sensorTypeExpression;

        /// <summary>
        /// Runs once per type. It registers that SensorType means AssetType cast to SensorType, so
        /// the same expression can be translated into queries and evaluated in memory.
        /// </summary>
        static Activity()
        {
            sensorTypeExpression = DefaultTranslationOf<Activity>
                .Property(m => m.SensorType)
                .Is(activity => activity.AssetType as SensorType);
        }

        /// <summary>
        /// Collections start empty so records, prompts and qualification types can be added to a
        /// new activity without null checks, and new activities start enabled.
        /// </summary>
        public Activity()
        {
            Records = new List<IssueReturnRecord>();
			ActivityIssueReturnPrompts = new List<ActivityIssueReturnPrompt>();
			RequiredQualificationTypes = new List<QualificationType>();
			IsEnabled = true;
		}

        [Display(nameof(LocalizedText.Activity_ActivityName), typeof(LocalizedText))]
        public string Name { get; set; }

        [Display(nameof(LocalizedText.Activity_ActivityCode), typeof(LocalizedText))]
        public string ActivityCode { get; set; }

        [Display(nameof(LocalizedText.Activity_IsEnabled), typeof(LocalizedText))]
        public bool IsEnabled { get; set; }

        public Guid AssetTypeId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_AssetType), typeof(LocalizedText))]
        public virtual AssetType AssetType { get; set; }

        /// <summary>
        /// Evaluated from the loaded AssetType. It is null when AssetType is null or is not a
        /// SensorType, because the translation uses an as cast.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_SensorType), typeof(LocalizedText))]
        public SensorType SensorType => sensorTypeExpression.Evaluate(this);

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_Zone), typeof(LocalizedText))]
        public virtual Zone Zone { get; set; }

        public Guid? ZoneId { get; set; }

        [Display(nameof(LocalizedText.Activity_StartDate), typeof(LocalizedText))]
        public DateTimeOffset? StartDate { get; set; }

        [Display(nameof(LocalizedText.Activity_EndDate), typeof(LocalizedText))]
        public DateTimeOffset? EndDate { get; set; }

        [Display(nameof(LocalizedText.Activity_DoseProfileConfiguration), typeof(LocalizedText))]
        public DoseProfileConfiguration DoseProfileConfiguration { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_ActivityIssueReturnPrompts), typeof(LocalizedText))]
        public virtual ICollection<ActivityIssueReturnPrompt> ActivityIssueReturnPrompts { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_SensorSettings), typeof(LocalizedText))]
        public virtual SensorSettings SensorSettings { get; set; }

        public Guid? SensorSettingsId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_Records), typeof(LocalizedText))]
        public virtual ICollection<IssueReturnRecord> Records { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_RequiredQualificationTypes), typeof(LocalizedText))]
        public virtual ICollection<QualificationType> RequiredQualificationTypes { get; set; }

        [Display(nameof(LocalizedText.Activity_Hp10DoseLimit), typeof(LocalizedText))]
        public double? Hp10DoseLimit { get; set; }

        [Display(nameof(LocalizedText.Activity_Hp07DoseLimit), typeof(LocalizedText))]
        public double? Hp07DoseLimit { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.Activity_RwpFileContents), typeof(LocalizedText))]
        public byte[] RwpFileContents { get; set; }

        [Display(nameof(LocalizedText.Activity_RwpFileName), typeof(LocalizedText))]
        public string RwpFileName { get; set; }

        /// <summary>
        /// Returns null when only ActivityCode was given, since Validate allows a missing Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(Name) && string.IsNullOrWhiteSpace(ActivityCode))
            {
                throw new ValidationException(LocalizedText.Activity_Exception_NameOrCodeRequired);
            }

            // A null limit passes, because the relational pattern never matches null. A limit of 0
            // or -1 throws, and 0.5 passes; the Hp07 check below works the same way.
            if (Hp10DoseLimit is <= 0)
            {
                throw new ValidationException(LocalizedText.Activity_Exception_Hp10DoseLimitMustBeGreaterThanZero);
            }

            if (Hp07DoseLimit is <= 0)
            {
                throw new ValidationException(LocalizedText.Activity_Exception_Hp07DoseLimitMustBeGreaterThanZero);
            }
        }

        /// <summary>
        /// Copies both limits, nulls included, into a new ActivityDoseLimit, so later changes to
        /// this activity do not alter it.
        /// </summary>
        public ActivityDoseLimit GetDoseLimit()
        {
            return new ActivityDoseLimit
            {
                Hp07DoseLimit = Hp07DoseLimit,
                Hp10DoseLimit = Hp10DoseLimit
            };
        }
    }
}
