/*
 * Serves provider choices as options, reading them from the injected provider accessor instead of
 * a database context. GetOptions pages through the providers and reports whether more pages
 * remain, while GetOption looks up one provider by name. Both map each provider through the
 * private overload, which uses the provider's name as the option ID and its display name as the
 * text.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using QualaNor.Core.Services;
using QualaNor.Modules.Controllers.Interfaces;
using QualaNor.Modules.Enterprise.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Providers;

namespace QualaNor.Modules.Enterprise.Controllers;

public class ProvidersController : Controller, ISelect2OptionsController<Provider, ProviderIndexFilter, string>
{
	private readonly IProviderAccessor providerAccessor;


	public ProvidersController(IProviderAccessor providerAccessor)
	{
		this.providerAccessor = providerAccessor;
	}

	[HttpPost]
	public Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<Provider, ProviderIndexFilter> request, CancellationToken cancellationToken)
	{
		return ApiResponseBuilder.Create(async () =>
		{
			var x = await providerAccessor.Providers.Page(request).Execute(cancellationToken).ConfigureAwait(false);

			// The more flag is true while rows remain past this page. With 45 providers, Skip 20
			// and Take 20, 45 > 40 gives true; with 40 providers it gives false.
			return new Select2QueryResponse
			{
				more = x.TotalResultsCount > request.Skip + request.Take,
				results = x.Items.Select(GetOption),
			};
		});
	}

	[HttpPost]
	public ApiResponse GetOption(string id) => ApiResponseBuilder.Create(() => GetOption(providerAccessor.FindByName(id)));

	private Select2Option GetOption(Provider provider) => new () {
		id = provider.Name,
		text = provider.DisplayName,
	};
}
