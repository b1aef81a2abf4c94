/*
 * Owned quantity-and-unit interval for half-lives, whose Years property reads through a compiled
 * expression registered as the default translation of Years. Registering it this way lets query
 * translation replace Years with the same arithmetic, while Evaluate runs that arithmetic in
 * memory. ToString follows the same pluralising rule as DateTimeInterval.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal;
using Microsoft.EntityFrameworkCore;
using Microsoft.Linq.Translations;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.OwnedTypes
{
    [Owned]
    [JSViewModel]
    public class HalfLifeInterval
    {
        public HalfLifeInterval()
        {
            ID = Guid.NewGuid();
        }
        public HalfLifeInterval(double quantity, DateTimeIntervalUnit unit) : this()
        {
            Quantity = quantity;
            Unit = unit;
        }

        public Guid ID { get; set; }

        public DateTimeIntervalUnit Unit { get; set; }

        public double Quantity { get; set; }

        /// <summary>
        /// The divisors chain from 365.2422 days per year: times 24 is 8765.8128 hours, times 60 is
        /// 525948.768 minutes, and times 60 again is 31556926.08 seconds. Any other unit, Second
        /// included, falls to the last branch. For example, 6 Month gives 0.5 and 730.4844 Day
        /// gives 2.
        /// </summary>
        static readonly CompiledExpression<HalfLifeInterval, double> yearsExpression =
            DefaultTranslationOf<HalfLifeInterval>
                .Property(m => m.Years)
                .Is(dateTimeInterval => dateTimeInterval.Unit.Equals(DateTimeIntervalUnit.Year) ?
                                            dateTimeInterval.Quantity :
                                        dateTimeInterval.Unit.Equals(DateTimeIntervalUnit.Month) ?
                                            dateTimeInterval.Quantity / 12.0 :
                                        dateTimeInterval.Unit.Equals(DateTimeIntervalUnit.Day) ?
                                            dateTimeInterval.Quantity / 365.2422 :
                                        dateTimeInterval.Unit.Equals(DateTimeIntervalUnit.Hour) ?
                                            dateTimeInterval.Quantity / 8765.8128 :
                                        dateTimeInterval.Unit.Equals(DateTimeIntervalUnit.Minute) ?
                                            dateTimeInterval.Quantity / 525948.768 :
                                        dateTimeInterval.Quantity / 31556926.08);

        public double Years
        {
            get => yearsExpression.Evaluate(this);
        }

        override public string ToString()
        {
            if (Quantity != 1)
                return $"{Quantity} {Unit}s";
            else
                return $"{Quantity} {Unit}";
        }
    }
}
