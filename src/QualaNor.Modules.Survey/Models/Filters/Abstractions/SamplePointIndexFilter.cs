/*
 * Base filter for sample point index queries. BuildExpression keeps the scope conditions from the
 * base filter and adds one predicate for each optional criterion that is set: user, sensor, time
 * range and status. The constructor builds the expression that selects the rolling-window
 * timestamp. Rolling filtering uses each point's own Timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Survey.Models.Filters.Abstractions;

public abstract class SamplePointIndexFilter<TEntity> : ScopeManagedEntityFilter<TEntity>, IRollingFilter<TEntity>
	where TEntity : SamplePoint
{
	public Guid? UserId { get; set; }
	
	public Guid? SensorId { get; set; }
	
	public DateTime? From { get; set; }
	
	public DateTime? To { get; set; }
	
	public SamplePointStatus? Status { get; set; }

	public TimeSpan? RollingPeriod { get; set; }

	public Expression<Func<TEntity, DateTimeOffset>> RollingTimestampExpression { get; }

	protected override IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression()
	{
		// Conditions are collected in a list, so each one set here narrows the base scope further.
		List<Expression<Func<TEntity, bool>>> expressions = base.BuildExpression().ToList();
		
		if (UserId.HasValue)
			expressions.Add(m => m.UserId == UserId);

		if (SensorId.HasValue)
			expressions.Add(m => m.SensorId == SensorId);

		if (From.HasValue)
		{
			// The value is copied into a local, so the expression captures a fixed value rather
			// than the property.
			DateTime from = From.Value;

			expressions.Add(m => m.Timestamp >= from);
		}

		if (To.HasValue)
		{
			// To includes the whole minute it names. For example, To 10:30 keeps timestamps before
			// 10:31.
			DateTime to = To.Value.AddMinutes(1);

			expressions.Add(m => m.Timestamp < to);
		}

		if (Status.HasValue)
			expressions.Add(m => m.Status == Status);

		return expressions;
	}

	protected SamplePointIndexFilter()
	{
		ParameterExpression parameter = Expression.Parameter(typeof(TEntity), "m");
		// The lambda is built by hand from SamplePoint.Timestamp, so one expression typed on
		// TEntity serves every derived sample point type.
		RollingTimestampExpression = Expression.Lambda<Func<TEntity, DateTimeOffset>>(
			Expression.Property(parameter, typeof(SamplePoint).GetProperty(nameof(SamplePoint.Timestamp))!),
			parameter
		);
	}
}
