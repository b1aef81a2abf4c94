/*
 * Defines asset criteria on top of the scoped filter. They cover tag, state, search term, serial
 * number, unique code, asset type and its category, and the enabled, issued, probe, grouped-issue
 * and available flags. They also cover probe, current zone and current user IDs.
 */
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.Net.Filters;

public class AssetIndexFilter : ScopeManagedEntityFilter<Asset>
{
	public Guid? TagId { get; set; }
	public Guid? StateId { get; set; }
	public string? SearchTerm { get; set; }
	public string? SerialNo { get; set; }
	public string? UniqueCode { get; set; }
	public Guid? AssetTypeId { get; set; }
	public Guid? AssetTypeCategoryId { get; set; }
	public bool? IsEnabled { get; set; }
	public bool? IsIssued { get; set; }
	public bool? IsProbe { get; set; }
	public bool? IsGroupedIssueAsset { get; set; }
	public Guid? ProbeId { get; set; }
	public Guid? CurrentZoneId { get; set; }
	public Guid? CurrentUserId { get; set; }
	public bool? IsAvailableForUse { get; set; }
}
