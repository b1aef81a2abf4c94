/*
 * Serves custom resource key/value entries through API endpoints for listing, paging, fetching one
 * entry, saving, removing, and exporting to and importing from CSV. GetQueryable drives the read
 * paths. It combines the rows stored in the database with the built-in defaults, so a key that has
 * never been saved still appears with its default value and is flagged IsDefault. Writes go
 * straight to the database context. CSV conversion is handed to CustomResourceCsvManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Enterprise.Models;
using QualaNor.Modules.Enterprise.Models.Filters;
using QualaNor.Modules.Enterprise.Services;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Classes;
using QualaNor.Core.Extensions;
using QualaNor.Core.IO;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.Net.Responses;
using QualaNor.Modules.Paging;
using Sylenix.Observable.Models;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Mvc.Controllers
{
    public class CustomResourcesController : ApiController<CoreDbContext, CustomResource>
    {
        public CustomResourcesController(CoreDbContext dbContext) : base(dbContext)
        {/* Parameters explicitly passed to parent constructor*/}

        /// <summary>
        /// Builds a predicate from the filter and passes it to the base class's GetManyWhere.
        /// </summary>
        [HttpPost] public ApiResponse<ObservableResponse<CustomResource>> GetCustomResources(CustomResourceIndexFilter filter)
        {
            var exp = filter.GetExpression();
            var response = GetManyWhere(filter, exp);

            return response;
        }

        /// <summary>
        /// Pages the merged stored-plus-default list from GetQueryable, then subscribes and
        /// executes with the caller's cancellation token.
        /// </summary>
        [HttpPost] public async Task<ApiResponse<PagingResponse<CustomResource>>> GetFilteredCustomResources(PagingRequest<CustomResource, CustomResourceIndexFilter> request, CancellationToken cancellationToken) => await ApiResponseBuilder.Create(async () =>
            await this
                .BuildDbQuery(dbContext => GetQueryable(db).Page(request))
                .Subscribe<CustomResource>()
                .Execute(cancellationToken)
                .ConfigureAwait(false)
            );
        
            [HttpPost] public ApiResponse Save(CustomResource viewModel) => ApiResponseBuilder.Create(() =>
            {
                // Matches on Key, not ID. Saving a default entry that has no stored row therefore
                // inserts the posted model as a new row. When a row with that key already exists,
                // only its Value is copied and every other posted field is ignored.
                var entity = db.CustomResources.FirstOrDefault(m => m.Key == viewModel.Key);

                if (entity == null)
                {
                    db.CustomResources.Add(viewModel);
                }
                else
                {
                    entity.Value = viewModel.Value;
                }

                db.SaveChanges();
            });

        [HttpPost] public override ApiResponse Remove(Guid id) => ApiResponseBuilder.Create(() =>
        {
            // First throws when no stored row has this ID, and defaults are never stored. After a
            // stored row is removed, GetQueryable shows that key's default again, if the key has
            // one.
            var customResource = db.CustomResources.First(m => m.ID == id);

            db.CustomResources.Remove(customResource);
            db.SaveChanges();
        });

        public override ApiResponse<ObservableResponse<CustomResource>> GetOne(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Turned on only while the query is built and set back to false afterwards, so the
                // shared context does not keep the setting.
                db.IncludeDeleted = true;
                var query = GetQueryable(db).Where(m => m.ID == getter.EntityId);
                var response = new ObservableResponse<CustomResource>(Guid.Empty, query);
                db.IncludeDeleted = false;

                return response;
            });
        }

        [HttpPost]
        public FileContentResult DownloadCsv(CustomResourceIndexFilter filter)
        {
            // A missing filter becomes an empty one, so the export covers every entry.
            filter ??= new CustomResourceIndexFilter();

            var manager = new CustomResourceCsvManager(db);

            // Exports the merged list sorted by key, with each entry reduced to its Key and Value.
            var model = GetQueryable(db)
                .Where(filter.GetExpression())
                .OrderBy(m => m.Key)
                .Select(m => new CustomResourceImportModel { Key = m.Key, Value = m.Value })
                .ToArray();

            var data = manager.Export(model);

            var fileName = FileNameSanitizer.Sanitize("BraviTra - " + LocalizedText.CustomResources + ".csv");

            return File(data, "text/csv", fileName);
        }
        
        [HttpPost]
        public ApiResponse ImportFromCsv() => ApiResponseBuilder.Create(() =>
        {
            // Exactly one uploaded file is accepted; zero files or more than one throws
            // ArgumentException.
            if (Request.Form.Files.Count == 0)
            {
                throw new ArgumentException("No file was uploaded.");
            }
            if (Request.Form.Files.Count > 1)
            {
                throw new ArgumentException("Only one file can be uploaded at a time.");
            }

            // The stream is disposed when the lambda exits, which happens after Import has
            // finished reading it.
            using var fileReadStream = Request.Form.Files.First().OpenReadStream();
            var manager = new CustomResourceCsvManager(db);

            var response = manager.Import(fileReadStream);

            return response;
        });

        /// <summary>
        /// Each default gets a fixed ID looked up by its key in CUSTOM_RESOURCE_IDS, so the lookup
        /// throws for any default key that has no entry there.
        /// </summary>
        private static IQueryable<CustomResource> GetQueryable(CoreDbContext dbContext)
        {
            var defaults = CustomResourceManager.GetDefaultResourceValues()
                .Select(m => new CustomResource
                {
                    ID = CustomResourceManager.CUSTOM_RESOURCE_IDS[m.Key],
                    Key = m.Key,
                    Value = m.Value,
                    IsDefault = true
                });

            // AsEnumerable reads the whole table into memory, and AsQueryable wraps that in-memory
            // result, so later Where and Page calls run in memory. Stored rows come before the
            // defaults, and DistinctBy keeps the first item for each key, so a stored row wins
            // over its default. For example, a stored A=x with defaults A=y and B=z yields A=x and
            // B=z, and only B=z is flagged IsDefault.
            var customResources = dbContext.CustomResources
                .AsEnumerable()
                .Concat(defaults)
                .DistinctBy(m => m.Key)
                .AsQueryable();
            
            return customResources;
        }
    }
}
