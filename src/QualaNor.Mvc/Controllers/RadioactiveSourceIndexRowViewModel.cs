/*
 * Index-row view model for radioactive sources, marked JSViewModel and adding nothing to its
 * generic asset base.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
	[ JSViewModel ]
	public class RadioactiveSourceIndexRowViewModel : AssetIndexRowViewModel<RadioactiveSource>
	{
	}
}
