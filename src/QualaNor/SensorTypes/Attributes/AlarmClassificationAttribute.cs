using Sylenix.CS.Attributes;
using System;
using System.ComponentModel.DataAnnotations;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Attributes
{
    /// <summary>
    /// This attribute classifies threshold alarms for the purpose of sorting them in view controllers that display thresholds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class AlarmClassificationAttribute : Attribute
    {
        /// <summary>
        /// Used to group threshold alarms when sorting them for display.
        /// </summary>
        public AlarmClassificationAttribute(AlarmClassification alarmClassification)
        {
            AlarmClassification = alarmClassification;
        }

        public AlarmClassification AlarmClassification { get; set; }
    }
}
