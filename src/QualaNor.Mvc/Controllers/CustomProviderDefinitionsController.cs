/*
 * Serves CustomProviderDefinition records through three paths. Save inserts or updates one record
 * keyed by its ID. GetFilteredCustomProviderDefinitions runs a paged query built from the request.
 * GetOption maps each record to a Select2 id/text pair for the base class.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Controllers;

public class CustomProviderDefinitionsController(CoreDbContext dbContext) : Select2OptionsApiController<CustomProviderDefinition, CustomProviderDefinitionIndexFilter>(dbContext)
{
	protected override IQueryable<CustomProviderDefinition> DbSet => db.CustomProviderDefinitions;

	[HttpPost]
	public ApiResponse Save(CustomProviderDefinition viewModel) => ApiResponseBuilder.Create(() => {
		// insert as new item
		if (viewModel.ID == Guid.Empty)
		{
			// An empty ID marks a new record, so the key is generated here rather than taken from
			// the posted model.
			viewModel.ID = Guid.NewGuid();
			db.CustomProviderDefinitions.Add(viewModel);
		}

		// update existing item
		else
		{
			// First throws when no row has the posted ID. Only these five fields are copied, so
			// other properties on the posted model are ignored on update.
			var model = db.CustomProviderDefinitions.First(m => m.ID == viewModel.ID);
			model.Name = viewModel.Name;
			model.PollInterval = viewModel.PollInterval;
			model.Json = viewModel.Json;
			model.CustomProviderType = viewModel.CustomProviderType;
			model.IsEnabled = viewModel.IsEnabled;
		}

		// save
		db.SaveChanges();
	});
    
    [HttpPost]
    public Task<ApiResponse<PagingResponse<CustomProviderDefinition>>> GetFilteredCustomProviderDefinitions(PagingRequest<CustomProviderDefinition, CustomProviderDefinitionIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
        await this.BuildDbQuery(dbContext => dbContext.CustomProviderDefinitions.Page(request))
            .Subscribe<CustomProviderDefinition>([])
            .Execute(cancellationToken));

	/// <summary>
	/// Each option uses the record ID as its value and the Name as its label.
	/// </summary>
	protected override Select2Option GetOption(CustomProviderDefinition item) => new() { id = item.ID, text = item.Name };
}
