/*
 * Abstract base for event triggers on issue and return. It adds only an IsBlocking flag, which
 * derived triggers inherit.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.EventTriggers.Abstractions
{
    [JSViewModel]
    public abstract class IssueReturnEventTrigger : EventTrigger
    {
        #region Public Constructors

        public IssueReturnEventTrigger() { }
        #endregion Public Constructors

        #region Public Properties

        [Display(nameof(LocalizedText.IssueReturnEventTrigger_IsBlocking), typeof(LocalizedText))]
        public bool IsBlocking { get; set; }
        #endregion Public Properties
    }
}
