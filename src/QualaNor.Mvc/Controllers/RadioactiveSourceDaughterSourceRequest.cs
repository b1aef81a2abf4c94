/*
 * Plain request data for a daughter source: optional parent ID, part count, total and unique code,
 * with no behaviour.
 */
using System;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
	public class RadioactiveSourceDaughterSourceRequest
	{
		public Guid? ParentId { get; set; }
		public double PartCount { get; set; }
		public double Total { get; set; }
		public string UniqueCode { get; set; }
	}
}
