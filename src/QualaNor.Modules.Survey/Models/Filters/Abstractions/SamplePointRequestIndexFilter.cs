/*
 * Base filter for sample point request index queries. It carries optional criteria: sensor, one
 * state or several states, a search term, GPS presence and a time range. It also carries a rolling
 * period. The constructor sets the rolling timestamp to each request's creation date.
 */
using System;
using System.Linq.Expressions;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Survey.Models.Filters.Abstractions;

public abstract class SamplePointRequestIndexFilter<TEntity> : ScopeManagedEntityFilter<TEntity>, ISearchFilter, IRollingFilter<TEntity>
	where TEntity : SamplePointRequest
{
	public Guid? SensorId { get; set; }
	
	public SamplePointRequestState? State { get; set; }
	
	public SamplePointRequestState[]? States { get; set; }
	
	public string? SearchTerm { get; set; }
	
	public bool? HasGpsLocation { get; set; }
	
	public DateTime? From { get; set; }
	
	public DateTime? To { get; set; }

	public TimeSpan? RollingPeriod { get; set; }

	public Expression<Func<TEntity, DateTimeOffset>> RollingTimestampExpression { get; }

	protected SamplePointRequestIndexFilter()
	{
		ParameterExpression parameter = Expression.Parameter(typeof(TEntity), "m");
		// Requests are windowed by DbEntity.DateCreated, the time the record was created. The
		// lambda is built by hand so it is typed on TEntity.
		RollingTimestampExpression = Expression.Lambda<Func<TEntity, DateTimeOffset>>(
			Expression.Property(parameter, typeof(QualaNor.Observable.Models.DbEntity).GetProperty(nameof(QualaNor.Observable.Models.DbEntity.DateCreated))!),
			parameter
		);
	}
}
