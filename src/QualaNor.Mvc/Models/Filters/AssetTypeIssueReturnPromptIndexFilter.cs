using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Mvc.Models.Filters;

/// <summary>
/// The prompts of one asset type, for issue, for return or both; a null criterion leaves that one unset.
/// </summary>
[JSViewModel]
public class AssetTypeIssueReturnPromptIndexFilter : DbEntityIndexFilter<AssetTypeIssueReturnPrompt>
{
    public Guid? AssetTypeId { get; set; }

    /// <summary>Keeps the prompts configured for any of the given moves.</summary>
    public IssueReturnPromptConfiguration? IssueReturnPromptConfiguration { get; set; }

    protected override IEnumerable<Expression<Func<AssetTypeIssueReturnPrompt, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();
        if (AssetTypeId.HasValue)
            predicates.Add(m => m.AssetTypeId == AssetTypeId.Value);
        if (IssueReturnPromptConfiguration.HasValue)
            predicates.Add(m => (m.IssueReturnPromptConfiguration & IssueReturnPromptConfiguration.Value) != 0);
        return predicates;
    }
}
