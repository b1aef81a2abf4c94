/*
 * Batch-save request for radioactive sources; it closes the generic asset batch request over
 * RadioactiveSource and adds only JSViewModel.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
	[ JSViewModel ]
	public class RadioactiveSourceSaveBatchRequest : AssetSaveBatchRequest<RadioactiveSource>
	{
	}
}
