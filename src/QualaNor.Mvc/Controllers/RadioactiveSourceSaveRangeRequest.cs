/*
 * Range-save request for radioactive sources, closing AssetSaveRangeRequest over RadioactiveSource
 * with no members of its own.
 */
using Microsoft.AspNetCore.Http;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
	[ JSViewModel ]
	public class RadioactiveSourceSaveRangeRequest : AssetSaveRangeRequest<RadioactiveSource>
	{
	}
}
