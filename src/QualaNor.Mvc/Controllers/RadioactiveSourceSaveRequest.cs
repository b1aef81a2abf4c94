/*
 * Single-save request for radioactive sources, marked JSViewModel and adding nothing to
 * AssetSaveRequest over RadioactiveSource.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
	[ JSViewModel ]
	public class RadioactiveSourceSaveRequest : AssetSaveRequest<RadioactiveSource>
	{
	}
}
