using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Survey.Models.Filters.Abstractions;

/// <summary>
/// Filters reference points of one type by scope and by a search on their name.
/// </summary>
public class ReferencePointIndexFilter<TEntity> : ScopeManagedEntityFilter<TEntity>, ISearchFilter
	where TEntity : ReferencePoint
{
	public string? SearchTerm { get; set; }

	protected override IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression()
	{
		List<Expression<Func<TEntity, bool>>> expressions = base.BuildExpression().ToList();

		// Every word must appear in the name, ignoring case.
		if (!string.IsNullOrEmpty(SearchTerm))
		{
			foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
			{
				expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(searchTerm));
			}
		}

		return expressions;
	}
}
