/*
 * Stored subscription that pairs a report definition, master parameters and a filter with a
 * notification target and a repeat frequency. It tracks the scheduled date, last run, state,
 * attempt count and exception details. AddMapping registers ReportMasterParameters as an owned
 * type of the entity, and GetNextRun derives the following run from StartDateTime and LastRun
 * according to SubscriptionFrequency.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using Dates.Recurring;
using Dates.Recurring.Builders;
using Dates.Recurring.Type;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Linq.Expressions;

namespace QualaNor.Core.DbModels.Reporting
{
	[JSViewModel]
	public class ReportSubscription : DbEntity, IValidatableEntity, ISyncableEntity
	{
		[Display("ReportSubscription_Name", typeof(LocalizedText))]
		public string Name { get; set; }

		public Guid ReportDefinitionId { get; set; }

		public ReportMasterParameters ReportMasterParameters { get; set; }
		public string Filter { get; set; }
		public Guid TargetId { get; set; }

		/// <summary>
		/// Navigation for TargetId, kept out of JSON so that serialized copies carry only the ID.
		/// </summary>
		[JsonIgnore]
		public virtual NotificationTarget Target { get; set; }

		[Display("ReportSubscription_SubscriptionFrequency", typeof(LocalizedText))]
		public SubscriptionFrequency SubscriptionFrequency { get; set; }

		[Display("ReportSubscription_StartDateTime", typeof(LocalizedText))]
		public DateTimeOffset StartDateTime { get; set; }

		[Display("ReportSubscription_LastRun", typeof(LocalizedText))]
		public DateTimeOffset? LastRun { get; set; }

		[Display("ReportSubscription_ScheduledDate", typeof(LocalizedText))]
		public DateTimeOffset ScheduledDate { get; set; }

		[Display("ReportSubscription_State", typeof(LocalizedText))]
		public ReportSubscriptionState State { get; set; }

		[Display("ReportSubscription_Attempts", typeof(LocalizedText))]
		public int Attempts { get; set; }


		[Display("ReportSubscription_ExceptionInfo", typeof(LocalizedText))]
		public ExceptionInfo ExceptionInfo { get; set; }

		public void Validate()
		{
		}

		public static Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<ReportSubscription> AddMapping(Microsoft.EntityFrameworkCore.DbContext dbContext, Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
		{
			var entityTypeBuilder = modelBuilder.Entity<ReportSubscription>();
			entityTypeBuilder.OwnsOne(m => m.ReportMasterParameters);
			return entityTypeBuilder;
		}

		/// <summary>
		/// All times are converted to UTC, and the result carries a zero offset. The series starts
		/// at StartDateTime and repeats every single day, working day, week, month or year. Next is
		/// asked with LastRun, or with StartDateTime when LastRun is null. A frequency with no
		/// matching case returns default(DateTimeOffset), and a null from Next throws
		/// InvalidOperationException at .Value.
		/// </summary>
		public DateTimeOffset GetNextRun()
		{
			var nextRun = new DateTimeOffset();
			var lastRun = LastRun?.UtcDateTime ?? StartDateTime.UtcDateTime;
			var recurrence = Recurs.Starting(StartDateTime.UtcDateTime).Every(1);

			switch (SubscriptionFrequency)
			{
				case SubscriptionFrequency.Day:
					nextRun = new DateTimeOffset(recurrence.Days().Build().Next(lastRun)!.Value, TimeSpan.Zero);
					break;
				case SubscriptionFrequency.WorkingDay:
					// This restricts the daily series to Monday through Friday, so weekends are
					// excluded.
					nextRun = new DateTimeOffset(recurrence.Days().Including(Day.MONDAY | Day.TUESDAY | Day.WEDNESDAY | Day.THURSDAY | Day.FRIDAY).Build().Next(lastRun)!.Value, TimeSpan.Zero);
					break;
				case SubscriptionFrequency.Week:
					// Weekly, monthly and yearly series are pinned to the start's weekday or day
					// of month, so runs keep that position.
					nextRun = new DateTimeOffset(recurrence.Weeks().OnDay(StartDateTime.DayOfWeek).Build().Next(lastRun)!.Value, TimeSpan.Zero);
					break;
				case SubscriptionFrequency.Month:
					nextRun = new DateTimeOffset(recurrence.Months().OnDay(StartDateTime.Day).Build().Next(lastRun)!.Value, TimeSpan.Zero);
					break;
				case SubscriptionFrequency.Year:
					nextRun = new DateTimeOffset(recurrence.Years().OnDay(StartDateTime.Day).OnMonth(StartDateTime.DateTime).Build().Next(lastRun)!.Value, TimeSpan.Zero);
					break;											
			}
			return nextRun;
		}
	}

}
