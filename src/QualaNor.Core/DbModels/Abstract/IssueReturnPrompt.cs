/*
 * Abstract entity that pairs a name with prompt text. Validate requires both to contain more than
 * whitespace and checks Name first, so an entity missing both reports only the name error.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    public abstract class IssueReturnPrompt : DbEntity, IValidatableEntity
    {
        protected IssueReturnPrompt()
        {
        }

        [Display("IssueReturnPrompt_Name", typeof(LocalizedText))]
        public string Name { get; set; }

        [Display("IssueReturnPrompt_Text", typeof(LocalizedText))]
        public string Text { get; set; }

        /// <summary>
        /// The display text is Name, which can be null on an instance that has not passed Validate.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public virtual void Validate()
        {
            if (String.IsNullOrWhiteSpace(Name))
                throw new ValidationException(LocalizedText.ActivityIssueReturnPrompt_Exception_NameRequired);

            if (String.IsNullOrWhiteSpace(Text))
                throw new ValidationException(LocalizedText.ActivityIssueReturnPrompt_Exception_TextRequired);
        }
    }
}
