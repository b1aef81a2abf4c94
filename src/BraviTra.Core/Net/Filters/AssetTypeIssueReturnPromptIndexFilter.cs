/*
 * Adds an asset type ID and a prompt configuration to the issue/return prompt filter.
 */
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.Net.Filters;

public class AssetTypeIssueReturnPromptIndexFilter : IssueReturnPromptIndexFilter
{
	public Guid? AssetTypeId { get; set; }
	public IssueReturnPromptConfiguration? IssueReturnPromptConfiguration { get; set; }
}
