/*
 * Sensor criteria on the base filter: serial number, asset type, tag, enabled flag, current zone
 * and a search term.
 */
using BraviTra.Core.Net.Filters.Abstractions;
namespace BraviTra.Core.Net.Filters;

public class SensorIndexFilter : IndexFilter
{
	public string? SerialNo { get; set; }
	public Guid? AssetTypeId { get; set; }
	public Guid? TagId { get; set; }
	public bool? IsEnabled { get; set; }
	public Guid? CurrentZoneId { get; set; }
	public string? SearchTerm { get; set; }
}
