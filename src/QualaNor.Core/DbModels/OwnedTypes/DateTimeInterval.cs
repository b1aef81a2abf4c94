/*
 * Persisted owned interval made of a quantity and a unit, with each instance getting a fresh Guid
 * ID. ToString appends "s" unless Quantity is exactly 1, so 2.5 Day gives "2.5 Days" and 0 Day
 * gives "0 Days". ToTimeSpan adds the interval to the Unix epoch and subtracts the epoch again,
 * and the static factories accept whole numbers only.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal;
using Microsoft.EntityFrameworkCore;
using Microsoft.Linq.Translations;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.OwnedTypes
{
	[Owned]
	[JSViewModel]
	public class DateTimeInterval
	{
		public DateTimeInterval()
		{
			ID = Guid.NewGuid();
		}
		public DateTimeInterval(double quantity, DateTimeIntervalUnit unit) : this()
		{
			Quantity = quantity;
			Unit = unit;
		}

		public Guid ID { get; set; }

		public DateTimeIntervalUnit Unit { get; set; }

		public double Quantity { get; set; }

		override public string ToString()
		{
			if (Quantity != 1)
				return $"{Quantity} {Unit}s";
			else
				return $"{Quantity} {Unit}";
		}

		public TimeSpan ToTimeSpan()
		{
			// A fixed anchor makes month and year lengths depend on one known date rather than on
			// the current date. Fractional units go through the double overloads, so 1.5 Day gives
			// 1 day 12 hours. Negative quantities give negative spans, and a result outside the
			// DateTimeOffset range throws ArgumentOutOfRangeException.
			var epoch = DateTimeOffset.UnixEpoch;
			DateTimeOffset dateTimeOffsetFromInterval;
			switch (Unit)
			{
				case DateTimeIntervalUnit.Day:
					dateTimeOffsetFromInterval = epoch.AddDays(Quantity);
					break;

				case DateTimeIntervalUnit.Month:
					dateTimeOffsetFromInterval = epoch.AddMonthsAsDouble(Quantity);
					break;

				case DateTimeIntervalUnit.Year:
					dateTimeOffsetFromInterval = epoch.AddYearsAsDouble(Quantity);
					break;

				case DateTimeIntervalUnit.Second:
					dateTimeOffsetFromInterval = epoch.AddSeconds(Quantity);
					break;

				case DateTimeIntervalUnit.Minute:
					dateTimeOffsetFromInterval = epoch.AddMinutes(Quantity);
					break;

				case DateTimeIntervalUnit.Hour:
					dateTimeOffsetFromInterval = epoch.AddHours(Quantity);
					break;

				// Any unit value outside the six handled ones throws here rather than returning a
				// zero span.
				default:
					throw new NotSupportedException($"Converting {typeof(DateTimeInterval).FullName} with unit {nameof(Unit)} to {typeof(TimeSpan).FullName} is not supported.");
			}

			var timeSpanFromInterval = dateTimeOffsetFromInterval - epoch;
			return timeSpanFromInterval;
		}

		public static DateTimeInterval FromYears(int quantity)
		{
			return new DateTimeInterval(quantity, DateTimeIntervalUnit.Year);
		}

		public static DateTimeInterval FromMonths(int quantity)
		{
			return new DateTimeInterval(quantity, DateTimeIntervalUnit.Month);
		}

		public static DateTimeInterval FromDays(int quantity)
		{
			return new DateTimeInterval(quantity, DateTimeIntervalUnit.Day);
		}

		public static DateTimeInterval FromSeconds(int quantity)
		{
			return new DateTimeInterval(quantity, DateTimeIntervalUnit.Second);
		}

		public static DateTimeInterval FromMinutes(int quantity)
		{
			return new DateTimeInterval(quantity, DateTimeIntervalUnit.Minute);
		}

		public static DateTimeInterval FromHours(int quantity)
		{
			return new DateTimeInterval(quantity, DateTimeIntervalUnit.Hour);
		}
	}
}
