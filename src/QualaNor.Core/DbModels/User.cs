/*
 * Defines a stored user record with names, contact details, classification dates, dose-limit and
 * organisation links, and localized display labels. FullName and IsClassified are not stored
 * values: each is computed by a static expression that Microsoft.Linq.Translations registers for
 * the property, and the getter runs that expression against this instance. ToString goes through
 * GetFullName, which reads FullName. Validate is the single consistency gate: it throws a
 * ValidationException for the first rule the current values break. The constructor supplies
 * defaults that Validate then relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;

using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Observable.Validation;

using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Classes.Enums;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display("User", typeof(LocalizedText))]
    [CollectionDisplay("Users", typeof(LocalizedText))]
    public class User
        : ScopeManagedEntity, IValidatableEntity, ITaggableEntity
    {
        /// <summary>
        /// Registers the IsClassified rule as the translation for that property and keeps the
        /// compiled form the getter runs. A user is classified when DateClassified is before now
        /// and DateDeclassified is null or after now. A null DateClassified makes the lifted
        /// comparison false, so the result is false. Example: classified yesterday and declassified
        /// tomorrow gives true, while declassified an hour ago gives false.
        /// </summary>
        private static readonly Microsoft.Linq.Translations.CompiledExpression<User, bool> isClassified = Microsoft.Linq.Translations.DefaultTranslationOf<User>.Property(m => m.IsClassified).Is(user => user.DateClassified < DateTime.UtcNow && (user.DateDeclassified == null || user.DateDeclassified > DateTime.UtcNow));

        /// <summary>
        /// New users start enabled, with empty, non-null collections, so related rows can be added
        /// without null checks. RoleId stays Guid.Empty, which Validate rejects until a role is
        /// assigned.
        /// </summary>
        public User()
        {
            IsEnabled = true;
            IssueReturnRecords = new List<IssueReturnRecord>();
            Qualifications = new List<UserQualification>();
            Medicals = new List<UserMedical>();
            Tags = new List<DbEntityTag>();
            Comments = new List<DbEntityComment>();
        }


        #region Properties

        #region General properties
        [Display("User_FirstName", typeof(LocalizedText))]
        public string FirstName { get; set; }

        [Display("User_MiddleName", typeof(LocalizedText))]
        public string MiddleName { get; set; }

        [Display("User_LastName", typeof(LocalizedText))]
        public string LastName { get; set; }

        [Display("User_Initials", typeof(LocalizedText))]
        public string Initials { get; set; }

        [Display("User_Title", typeof(LocalizedText))]
        public UserTitle Title { get; set; }

        [Display("User_NrrwStatus", typeof(LocalizedText))]
        public NrrwStatus NrrwStatus { get; set; }

        [Display("User_Gender", typeof(LocalizedText))]
        public Gender? Gender { get; set; }

        [Display("User_DoB", typeof(LocalizedText))]
        public DateTime? DoB { get; set; }

        [Display("User_EmailAddress", typeof(LocalizedText))]
        public string EmailAddress { get; set; }

        [Display("User_CellPhoneNumber", typeof(LocalizedText))]
        public string CellPhoneNumber { get; set; }

        [Display("User_Notification", typeof(LocalizedText))]
        public UserNotificationOption NotificationOption { get; set; }

        [Display("User_UserNumber", typeof(LocalizedText))]
        public string UserNumber { get; set; }

        [Display("User_Pin", typeof(LocalizedText))]
        public string PinSaltHash { get; set; }

        [Display("User_IsEnabled", typeof(LocalizedText))]
        public bool IsEnabled { get; set; }

        [JsonIgnore]
        [Display("User_FullName", typeof(LocalizedText))]
        public string FullName
        {
            // Runs the compiled fullNameExpression on this instance, so the value is rebuilt on
            // every read rather than stored.
            get { return fullNameExpression.Evaluate(this); }
        }

        [Display("User_IsClassified", typeof(LocalizedText))]
        public bool IsClassified
        {
            // The rule reads the clock on each call. The value can therefore change between two
            // reads even when no property has been set.
            get { return isClassified.Evaluate(this); }
        }

        [Display("User_DateClassified", typeof(LocalizedText))]
        public DateTimeOffset? DateClassified { get; set; }

        [Display("User_DateDeclassified", typeof(LocalizedText))]
        public DateTimeOffset? DateDeclassified { get; set; }

        public WorkerType WorkerType { get; set; }
        #endregion


        #region Foreign key entities
        /// <summary>
        /// Each dose limit pairs an optional navigation with a nullable id. The navigation is left
        /// out of JSON, so a serialized user carries only the id.
        /// </summary>
        [JsonIgnore]
        [Display("User_YearDoseLimit", typeof(LocalizedText))]
        public virtual DoseLimit YearDoseLimit { get; set; }
        public Guid? YearDoseLimitId { get; set; }

        [JsonIgnore]
        [Display("User_QuarterDoseLimit", typeof(LocalizedText))]
        public virtual DoseLimit QuarterDoseLimit { get; set; }
        public Guid? QuarterDoseLimitId { get; set; }

        [JsonIgnore]
        [Display("User_MonthDoseLimit", typeof(LocalizedText))]
        public virtual DoseLimit MonthDoseLimit { get; set; }
        public Guid? MonthDoseLimitId { get; set; }

        [JsonIgnore]
        [Display("User_DayDoseLimit", typeof(LocalizedText))]
        public virtual DoseLimit DayDoseLimit { get; set; }
        public Guid? DayDoseLimitId { get; set; }

        [JsonIgnore]
        [Display("User_Department", typeof(LocalizedText))]
        public virtual Department Department { get; set; }
        public Guid? DepartmentId { get; set; }

        [JsonIgnore]
        [Display("User_Company", typeof(LocalizedText))]
        public virtual Company Company { get; set; }
        public Guid? CompanyId { get; set; }

        [JsonIgnore]
        [Display("IssueReturnRecords", typeof(LocalizedText))]
        public virtual ICollection<IssueReturnRecord> IssueReturnRecords { get; set; }

        [JsonIgnore]
        [Display("User_Qualifications", typeof(LocalizedText))]
        public virtual ICollection<UserQualification> Qualifications { get; set; }

        [JsonIgnore]
        [Display("User_Medicals", typeof(LocalizedText))]
        public virtual ICollection<UserMedical> Medicals { get; set; }

        [JsonIgnore]
        [Display("User_Role", typeof(LocalizedText))]
        public virtual Role Role { get; set; }
        /// <summary>
        /// Unlike the other foreign keys, this id is not nullable. Validate throws while it is
        /// still Guid.Empty.
        /// </summary>
        public Guid RoleId { get; set; }

        [JsonIgnore]
        [Display("User_Tags", typeof(LocalizedText))]
        public virtual ICollection<DbEntityTag> Tags { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Joins the non-blank parts of first, middle and last name, in that order, with single
        /// spaces. Blank means null or whitespace only, and non-blank parts are used untrimmed.
        /// Example: First "Ann", Middle "  ", Last "Lee" gives "Ann Lee", and Middle "Jo" with the
        /// others null gives "Jo". When all three are blank it returns LastName as it is, which may
        /// be null or whitespace.
        /// </summary>
        private static readonly Microsoft.Linq.Translations.CompiledExpression<User, string> fullNameExpression = Microsoft.Linq.Translations.DefaultTranslationOf<User>.Property(m => m.FullName).Is(
            user =>
                (user.FirstName == null || user.FirstName.Trim() == string.Empty) ?
                    (user.MiddleName == null || user.MiddleName.Trim() == string.Empty ?
                            user.LastName :
                            (user.LastName == null || user.LastName.Trim() == string.Empty ? user.MiddleName : (user.MiddleName + " " + user.LastName))
                    ) :
                    (user.MiddleName == null || user.MiddleName.Trim() == string.Empty ?
                            (user.LastName == null || user.LastName.Trim() == string.Empty ? user.FirstName : (user.FirstName + " " + user.LastName)) :
                            (user.LastName == null || user.LastName.Trim() == string.Empty ? (user.FirstName + " " + user.MiddleName) : (user.FirstName + " " + user.MiddleName + " " + user.LastName))
                    )
        );

        #region Methods

        /// <summary>
        /// ToString calls this, so display text and FullName always match.
        /// </summary>
        public string GetFullName()
        {
            return FullName;
        }

        public override string ToString()
        {
            return GetFullName();
        }

        /// <summary>
        /// Checks run in a fixed order, and only the first failing one is reported; the entity
        /// itself is never modified. Because the name check comes before the role check, a user
        /// with neither reports only the missing name.
        /// </summary>
        public void Validate()
        {
            // A user MUST have a name
            if ((new[] { FirstName, MiddleName, LastName }).All(m => string.IsNullOrWhiteSpace(m)))
                throw new ValidationException(LocalizedText.User_Exception_UsersNeedAFirstOrLastName);

            // A null or empty address skips the format check, but a whitespace-only address is not
            // empty and goes to the regex.
            if (!String.IsNullOrEmpty(EmailAddress) && !RegexUtilities.IsValidEmailAddress(EmailAddress))
                throw new ValidationException(String.Format(LocalizedText.CoreDbContext_ExceptionFormat_InvalidEmailAddress, EmailAddress));

            if (!String.IsNullOrEmpty(CellPhoneNumber) && !RegexUtilities.IsValidPhoneNumber(CellPhoneNumber))
                throw new ValidationException(String.Format(LocalizedText.CoreDbContext_ExceptionFormat_InvalidCellPhone, CellPhoneNumber));

            // NotificationOption is tested with HasFlag, so a value with both Email and Sms set
            // needs both contacts. If both are missing, the email error is raised first.
            if (NotificationOption.HasFlag(UserNotificationOption.Email) && String.IsNullOrEmpty(EmailAddress))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_UserNeedsEmailAddressForEmailNotification);

            if (NotificationOption.HasFlag(UserNotificationOption.Sms) && String.IsNullOrEmpty(CellPhoneNumber))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_UserNeedCellPhoneNumberForSMSNotification);

            // A user MUST have a role
            if (RoleId == Guid.Empty)
                throw new ValidationException(LocalizedText.User_Exception_RoleRequired);

            // Cannot have classified personnel that do not have an associated classification date
            if (IsClassified && !DateClassified.HasValue)
                throw new ValidationException(LocalizedText.User_Exception_DateClassifiedRequired); // DbSync-tolerated: Client-side Data Annotation
            
            // Applies whenever DateClassified is set.
            // Whole UTC dates are compared, so a classification dated today passes even when its
            // time of day is later than now.
            if (DateClassified.HasValue && DateClassified.Value.Date > DateTime.UtcNow.Date)
                throw new ValidationException(LocalizedText.User_Exception_DateClassifiedCannotBeInFuture); // DbSync-tolerated: Client-side Data Annotation

            // If a date is being passed for the classification date, and a date for declassifying the user, the classified date cannot
            // appear AFTER the declassified date
            if ((DateDeclassified.HasValue && !DateClassified.HasValue))
                throw new ValidationException(LocalizedText.User_Exception_DateClassifiedRequired); // DbSync-tolerated: Client-side Data Annotation

            // DateTimeOffset values compare as instants, so equal values pass and differing
            // offsets are taken into account. Example: classified 10:00+02:00 (08:00 UTC) and
            // declassified 09:00+00:00 (09:00 UTC) passes.
            if (DateClassified.HasValue && DateDeclassified.HasValue && DateClassified.Value > DateDeclassified.Value)
                throw new ValidationException(LocalizedText.User_Exception_DateClassifiedCannotBeAfterDateDeclassified); // DbSync-tolerated: Client-side Data Annotation
        }
        #endregion


        [Display("User_InhibitEntry", typeof(LocalizedText))]
        public bool InhibitEntry { get; set; }

        [Display("User_SecondaryId", typeof(LocalizedText))]
        public string SecondaryId { get; set; }

        /// <summary>
        /// Follows the same pattern as the dose limits: an optional id paired with a navigation
        /// that is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        [Display("User_OccupationalCategory", typeof(LocalizedText))]
        public virtual OccupationalCategory OccupationalCategory { get; set; }

        public Guid? OccupationalCategoryId { get; set; }

        public Guid? PhotoId { get; set; }

        /// <summary>
        /// The photo is reached through PhotoId and is also left out of serialized output.
        /// </summary>
        [JsonIgnore]
        [Display("User_Photo", typeof(LocalizedText))]
        public virtual DbEntityFileEntity Photo { get; set; }

        /// <summary>
        /// The constructor initializes this to an empty list, just as it does Tags.
        /// </summary>
        [JsonIgnore]
        [Display("User_Comments", typeof(LocalizedText))]
        public virtual ICollection<DbEntityComment> Comments { get; set; }

        /// <summary>
        /// Validate does not examine StartDate or EndDate, so any pair of values, including nulls,
        /// is accepted.
        /// </summary>
        [Display("User_StartDate", typeof(LocalizedText))]
        public DateTimeOffset? StartDate { get; set; }

        [Display("User_EndDate", typeof(LocalizedText))]
        public DateTimeOffset? EndDate { get; set; }

        [Display("User_LegalDoseAccounting", typeof(LocalizedText))]
        public LegalDoseAccounting LegalDoseAccounting { get; set; }
    }
}
