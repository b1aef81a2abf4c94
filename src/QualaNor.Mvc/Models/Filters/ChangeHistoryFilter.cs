/*
 * Keeps the base change-history predicates and adds optional text, target-entity and user
 * conditions, each only when its value is set.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters;

[JSViewModel]
public class ChangeHistoryFilter : DbEntityIndexFilter<ChangeHistoryEntry>, ISearchFilter
{
	public string SearchTerm { get; set; }
	public Guid? TargetEntityId { get; set; }
	public Guid? UserId { get; set; }

	protected override IEnumerable<Expression<Func<ChangeHistoryEntry, bool>>> BuildExpression()
	{
		var predicates = base.BuildExpression().ToList();
		if (!String.IsNullOrEmpty(SearchTerm))
		{
			// The term is matched as one substring of the uppercased changes JSON.
			predicates.Add(m => m.changesJson != null && m.changesJson.ToUpper().Contains(SearchTerm.ToUpper()));
		}
		// An empty Guid counts as no target, while UserId is applied for any value it holds.
		if (TargetEntityId.HasValue && TargetEntityId.Value!=Guid.Empty)
		{
			predicates.Add(m => m.EntityId == TargetEntityId);
		}
		if (UserId.HasValue)
		{
			predicates.Add(m => m.UserId == UserId);
		}
		return predicates;
	}
}
