/*
 * A criterion that compares one numeric sensor result property with a fixed threshold, using the
 * chosen comparison. A true result means the condition holds, which makes the owning
 * SensorResultCheck fail.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Classes.Enums;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using System.ComponentModel.DataAnnotations;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks
{
    [JSViewModel]
    public class SensorResultThresholdCheckCriterion : SensorResultCheckCriterion
    {
        #region Public Constructors

        public SensorResultThresholdCheckCriterion() { }
        #endregion Public Constructors

        #region Public Properties

        public ComparisonType ComparisonType { get; set; }
        public double ThresholdValue { get; set; }
        #endregion Public Properties

        #region Public Methods

        public override bool Evaluate(SensorResult sensorResult)
        {
            var parquetResult = false;

            var sensorResultValue = GetValue<double?>(sensorResult);

            // A null property value leaves the result false, so a missing reading never triggers
            // the criterion.
            if(sensorResultValue != null) 
            {
                // Example: a ThresholdValue of 10 with LessThanOrEqualTo gives true for 10 and
                // false for 10.5. Any comparison type not listed here leaves the result false.
                switch(ComparisonType)
                {
                    case ComparisonType.GreaterThan:
                        parquetResult = sensorResultValue > ThresholdValue;
                        break;
                    case ComparisonType.GreaterThanOrEqualTo:
                        parquetResult = sensorResultValue >= ThresholdValue;
                        break;
                    case ComparisonType.LessThan:
                        parquetResult = sensorResultValue < ThresholdValue;
                        break;
                    case ComparisonType.LessThanOrEqualTo:
                        parquetResult = sensorResultValue <= ThresholdValue;
                        break;
                    default:
                        break;
                }
            }
            return parquetResult;
        }
        #endregion Public Methods
    }
}
