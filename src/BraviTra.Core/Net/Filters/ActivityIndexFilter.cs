/*
 * Defines activity criteria on top of the scoped filter: filter mode, search term, code, sensor
 * type, enabled flag, date, zone and an all-zones switch. It also defines a row type that pairs an
 * activity with a zone.
 */
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.Net.Filters;

public class ActivityIndexFilter : ScopeManagedEntityFilter<Activity>
{
	public FilterMode FilterMode { get; set; }
	public string? SearchTerm { get; set; }
	public string? ActivityCode { get; set; }
	public Guid? SensorTypeId { get; set; }
	public bool? IsEnabled { get; set; }
	public DateTime? Date { get; set; }
	public Guid? ZoneId { get; set; }
	public bool IncludeAllZones { get; set; }
}

public class ActivityIndexRowViewModel
{
	public Activity? Activity { get; set; }
	public Zone? Zone { get; set; }
}
