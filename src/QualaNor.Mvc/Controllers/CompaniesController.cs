/*
 * Serves company records over POST actions that return ApiResponse objects. Save either inserts a
 * company with a new ID or loads the stored company with its address and tags, copies the edited
 * fields over, and commits everything in one SaveChanges call. GetFilteredCompanies pages the
 * Companies table from the request. GetOption maps each company to a Select2 id/text pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Client.Shared.Http;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Controllers;

public class CompaniesController : Select2OptionsApiController<Company, CompanyIndexFilter>
{
    public CompaniesController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<Company> DbSet => db.Companies;

    [HttpPost]
    public ApiResponse GetCompanyOverviewModel(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // The single GetOne response is returned as a one-entry key/value array under an empty
            // key.
            var response = GetOne(getter);

            return new Dictionary<string, ApiResponse>
            {
                [string.Empty] = response
            }.ToArray();
        });
    }

    [HttpPost]
    public ApiResponse Save(Company viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            db.InitializeTags(viewModel);
            // An empty Guid marks a new company, and the ID is set first so that each tag's
            // CompanyId points at it.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                viewModel.SetTagForeignKeys((tag, id) => tag.CompanyId = id);
                db.Companies.Add(viewModel);
            }
            else
            {
                // Address and Tags are eagerly loaded for the cases below, and First throws if no
                // company has this ID.
                var currentModel = db.Companies.Include(m => m.Address).Include(m => m.Tags).First(m => m.ID == viewModel.ID);
                currentModel.Name = viewModel.Name;
                currentModel.ContactName = viewModel.ContactName;
                currentModel.EmailAddress = viewModel.EmailAddress;
                currentModel.Telephone = viewModel.Telephone;
                currentModel.Code = viewModel.Code;
                // A null or empty Url is stored as sent, and anything else is stored as the parsed
                // Uri's AbsoluteUri.
                if (string.IsNullOrEmpty(viewModel.Url))
                {
                    currentModel.Url = viewModel.Url;
                }
                else
                {
                    var uriParser = new QualaNor.Client.Shared.Http.UriParser();
                    var uri = uriParser.ParseUri(viewModel.Url);

                    currentModel.Url = uri.AbsoluteUri;
                }

                db.UpdateTags(currentModel, viewModel, (tag, id) => tag.CompanyId = id);
                //Address
                if (viewModel.Address != null && currentModel.Address != null)
                {
                    // When both sides have an address, the stored row stays and only these four
                    // fields are copied onto it.
                    currentModel.Address.Street = viewModel.Address.Street;
                    currentModel.Address.City = viewModel.Address.City;
                    currentModel.Address.State = viewModel.Address.State;
                    currentModel.Address.ZipCode = viewModel.Address.ZipCode;
                }
                else if (viewModel.Address != null && currentModel.Address == null)
                {
                    // A new address gets a fresh ID, and when both addresses are null nothing
                    // changes.
                    viewModel.Address.ID = Guid.NewGuid();
                    currentModel.Address = viewModel.Address;
                }
                else if (viewModel.Address == null && currentModel.Address != null)
                {
                    // A cleared address deletes the stored row rather than only unlinking it.
                    db.Addresses.Remove(currentModel.Address);
                    currentModel.Address = null;
                }
            }

            // Commits the insert, or all the field, tag and address changes, together.
            db.SaveChanges();
        });
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<Company>>> GetFilteredCompanies(PagingRequest<Company, CompanyIndexFilter> request, CancellationToken cancellationToken)
    {
        return ApiResponseBuilder.Create(async () =>
        {
            // The query is paged by the request, subscribed for Company entities, and run with the
            // caller's cancellation token.
            var response = await this.BuildDbQuery(dbContext => dbContext.Companies.Page(request))
                .Subscribe<Company>()
                .Execute(cancellationToken)
                .ConfigureAwait(false);

            return response;
        });
    }

    /// <summary>
    /// The company ID becomes the option id and its Name becomes the text.
    /// </summary>
    protected override Select2Option GetOption(Company item)
    {
        return new Select2Option
        {
            id = item.ID,
            text = item.Name
        };
    }
}
