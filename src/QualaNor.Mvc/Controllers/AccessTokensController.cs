/*
 * Exposes POST endpoints that list, save and generate access tokens through a database context
 * that TokenControl builds from the injected context's Auth value. The listing pages the
 * AccessTokens set and pairs each row with its customer and facility. Save either creates a token
 * with a generated value or updates chosen fields of an existing one. GenerateAccessToken builds a
 * token from a URL and stores it, with every write going through the inherited db member.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using QualaNor.Core.Extensions;
using System;
using Sylenix.Mvc.Builders;
using System.Threading;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using System.Linq;
using QualaNor.Observable.Models;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Mvc.Controllers
{
    public class AccessTokensController : ApiController<AccessToken>
    {
        private readonly TokenControl tokenControl;

        // Only internal access may change tokens: this controller works through the program's
        // full-access context in the caller's scope.
        public AccessTokensController(
            CoreDbContext dbContext,
            TokenControl tokenControl
        ) : base(tokenControl.GetTokenContext(dbContext.Auth))
        {
            this.tokenControl = tokenControl;
        }

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }

        [HttpPost]
        public Task<Sylenix.CS.Universal.Classes.ApiResponse<QualaNor.Modules.Paging.PagingResponse<AccessTokenIndexRowViewModel>>> GetFilteredAccessTokens(QualaNor.Modules.Paging.PagingRequest<AccessToken, AccessTokenIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
        {
            // Paging runs before the projection, so the request's filter and page settings act on
            // AccessToken rows. The three Subscribe calls register the entity types shown in each
            // row before Execute runs the query.
            var page = await this.BuildDbQuery(dbContext => dbContext.AccessTokens
                .Page(request)
                .Select(m => new AccessTokenIndexRowViewModel()
                {
                    AccessToken = m,
                    Customer = m.Customer,
                    Facility = m.Facility
                })
            )
                .Subscribe<AccessToken>()
                .Subscribe<QualaNor.Core.DbModels.Customer>()
                .Subscribe<QualaNor.Core.DbModels.Facility>()
                .Execute(cancellationToken)
                .ConfigureAwait(false);
            return page;
        });

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse Save(AccessToken viewModel) => ApiResponseBuilder.Create<string>(() =>
        {
            string generatedToken = null;
            // An empty ID marks a new token, which gets a fresh ID and a generated value. Only
            // this branch returns the token string; updates return null.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                viewModel.Token = tokenControl.GenerateUniqueAccessToken();
                this.db.AccessTokens.Add(viewModel);
                generatedToken = viewModel.Token;
            }
            else
            {
                // First throws when no row matches, so an unknown ID fails the request rather than
                // inserting a new token. On update the token value itself is never changed.
                AccessToken accessToken = this.db.AccessTokens.First(m => m.ID == viewModel.ID);
                accessToken.DateExpires = viewModel.DateExpires;
                accessToken.Name = viewModel.Name;
                accessToken.RoleId = viewModel.RoleId;
                accessToken.CustomerId = viewModel.CustomerId;
                // A facility is kept only alongside a customer: CustomerId null with FacilityId
                // set stores a null FacilityId.
                accessToken.FacilityId = viewModel.CustomerId == null ? null : viewModel.FacilityId;
            }

            db.SaveChanges();
            return generatedToken;
        });

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse GenerateAccessToken(AccessToken viewModel) => ApiResponseBuilder.Create<AccessToken>(() =>
        {
            // TokenControl builds the token from the URL. Only the name and expiry are then copied
            // from the request before the token is saved and returned.
            AccessToken accessToken = tokenControl.GenerateAccessToken(db, viewModel.URL);
            accessToken.Name = viewModel.Name;
            accessToken.DateExpires = viewModel.DateExpires;
            // Add to context
            db.AccessTokens.Add(accessToken);
            // Save to database
            db.SaveChanges();
            return accessToken;
        });
    }
}
