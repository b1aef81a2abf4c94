/*
 * Groups one system alert with its alert level, customer and facility in a single object, so that
 * one row of alert data carries all four related records together.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Core.DbModels;
using Sylenix.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;

namespace QualaNor.Modules.Enterprise.Controllers;

[JSViewModel]
public class SystemAlertIndexRowViewModel
{
	public SystemAlert SystemAlert { get; set; }
	public SystemAlertLevel AlertLevel { get; set; }
	public Customer Customer { get; set; }
	public Facility Facility { get; set; }
}
