/*
 * Adds a transmitting filter to the asset predicates from the base class, judging transmission by
 * the sensor's current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.Mvc.Models.Filters.Abstractions;

namespace QualaNor.Core.Filters
{
    [JSViewModel]
    public class SensorIndexFilter : AssetIndexFilter<Sensor>
    {
        [Display(nameof(LocalizedText.SensorIndexFilter_IsTransmitting), typeof(LocalizedText))]
        public Boolean? IsTransmitting { get; set; }

        protected override IEnumerable<Expression<Func<Sensor, Boolean>>> BuildExpression()
        {
            var result = base.BuildExpression().ToList();

            // Null leaves sensors unfiltered. True keeps sensors with a non-idle current state,
            // and false keeps idle ones plus those with no current state, so every sensor lands in
            // exactly one group.
            if (IsTransmitting != null)
            {
                if (IsTransmitting.Value)
                    result.Add(m => m.CurrentState != null && !m.CurrentState.IsIdle);
                else
                    result.Add(m => m.CurrentState == null || m.CurrentState.IsIdle);
            }

            return result;
        }
    }
}
