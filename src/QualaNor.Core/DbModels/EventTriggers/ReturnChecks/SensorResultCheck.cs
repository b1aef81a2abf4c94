/*
 * Decides whether an item can be returned by testing a sensor result against a list of criteria.
 * Each criterion describes a failing condition, so the check passes only when none of them holds
 * and otherwise fails with one localized message. The criteria collection must be loaded with the
 * check before evaluation.
 */
using Sylenix.CS.Attributes;
using Sylenix.EntityFrameworkCore;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Exceptions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using QualaNor.Observable.Models;
using System.Linq;
using Sylenix.Observable.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SensorResultCheck), typeof(LocalizedText))]
    [Description(nameof(LocalizedText.SensorResultCheck_Description), typeof(LocalizedText))]
    public class SensorResultCheck : ReturnCheck
    {
        #region Public Constructors

        public SensorResultCheck()
        {
            ReturnCheckCriteria = new List<SensorResultCheckCriterion>();
        }
        #endregion Public Constructors

        #region Private Properties

        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<SensorResultCheck>();
        #endregion Private Properties

        #region Public Properties

        [JsonIgnore]
        public virtual ICollection<SensorResultCheckCriterion> ReturnCheckCriteria { get; set; }
        #endregion Public Properties

        #region Public Methods

        public override CheckResult CheckCanReturn(CoreDbContext coreDbContext, ReturnCheckParameters returnCheckParameters)
        {
            var returnRecord = returnCheckParameters.IssueReturnRecord;

            // A record without a return result passes, with a warning logged, instead of failing.
            if (returnRecord.ReturnResult == null)
            {
                log.Warn(m => m($"Return result is null for issue/return record with ID: {returnRecord.ID}"));
                return new CheckPassResult();
            }
            // Raised when the criteria are not loaded or are empty, because All over an empty set
            // would let every return pass.
            if (ReturnCheckCriteria == null || !ReturnCheckCriteria.Any())
            {
                throw new InvalidOperationException($"{nameof(SensorResultCheck)}.{nameof(ReturnCheckCriteria)} must be included before the trigger can be evaluated.");
            }

            // Example: a single GreaterThan 5 criterion with a value of 7 makes Evaluate true, so
            // passed is false and the return fails. The criteria read the result taken from the
            // parameters.
            var passed = ReturnCheckCriteria.All(m => !m.Evaluate(returnCheckParameters.ReturnResult));
            var parquetResult = passed
                ? (CheckResult)new CheckPassResult()
                : new CheckFailResult(LocalizedText.SensorResultCheck_FailedMessage);

            return parquetResult;
        }
        #endregion Public Methods
    }
}
