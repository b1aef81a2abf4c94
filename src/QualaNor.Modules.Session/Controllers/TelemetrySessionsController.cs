/*
 * Serves telemetry sessions over HTTP: a paged listing with each session's zone, a filtered CSV
 * export, the asset links of one session, and saving a session with its asset links. The listing
 * and asset-link actions subscribe the caller to changes. Save syncs the submitted asset list with
 * the stored one and commits everything in one SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Session.Authorization.Capabilities.TelemetrySession;
using QualaNor.Modules.Session.Models.Filters;
using QualaNor.Modules.Session.Responses;
using QualaNor.TableStorage;

namespace QualaNor.Modules.Session.Controllers
{
	public class TelemetrySessionsController : ApiController<TelemetrySession>
	{
		private readonly IAuthContext authcontext;
		/// <summary>
		/// Only passed on to the CSV result, together with the auth context.
		/// </summary>
		private readonly ITableStorage tableStorage;

		public TelemetrySessionsController(CoreDbContext dbContext, IAuthContext authcontext, ITableStorage tableStorage) : base(dbContext)
		{
			this.tableStorage = tableStorage;
			this.authcontext = authcontext;
		}

		[HttpPost]
		public Task<ApiResponse<PagingResponse<TelemetrySessionIndexRowViewModel>>> GetFilteredTelemetrySessions(
			PagingRequest<TelemetrySession, TelemetrySessionIndexFilter> request, CancellationToken cancellationToken)
		{
			return ApiResponseBuilder.Create(async () =>
			{
				// The projection carries the zone with each session, and the caller is subscribed
				// to changes in both sessions and zones.
				return await this.BuildDbQuery<TelemetrySessionIndexRowViewModel>(dbContext =>
				{
					return dbContext.TelemetrySessions.Page(request)
						.Select(m => new TelemetrySessionIndexRowViewModel()
						{
							TelemetrySession = m,
							Zone = m.Zone
						});
				})
				.Subscribe<TelemetrySession>()
				.Subscribe<Zone>()
				.Execute(cancellationToken)
				.ConfigureAwait(false);
			});
		}

		[HttpPost]
		[HttpGet]
		public TelemetrySessionCsvResult DownloadTelemetrySessionsCsv(TelemetrySessionIndexFilter filter)
		{
			// Assets with their types and the zone are loaded up front because the CSV result is
			// built from these rows after the query has run.
			var query = db.TelemetrySessions
				.Include(m => m.Assets).ThenInclude(m => m.Asset).ThenInclude(m=> m.AssetType)
				.Include(m => m.Zone)
				.Where(filter.GetExpression())
				.OrderBy(m => m.DateStarted);

			var rows = query.ToList();
			// When the filter has no end date, the file name runs up to the current time.
			var fileName = $"Session {HttpContext.ToClientLocalTime(filter.From):yyyy-MM-dd} to {HttpContext.ToClientLocalTime(filter.To ?? DateTime.UtcNow):yyyy-MM-dd}.csv";
			return new TelemetrySessionCsvResult(rows, authcontext, this.tableStorage, fileName, true);
		}

		[HttpPost]
		public ApiResponse GetAssetsForEntity(ApiObservableGetter<Guid> getter) =>
			ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe(db, m => m.AssetTelemetrySessionRelationships, m => m.TelemetrySessionId == getter.EntityId));

		[HttpPost]
		public ApiResponse Save(TelemetrySession viewModel)
		{
			return ApiResponseBuilder.Create(() =>
			{
				foreach (var asset in viewModel.Assets)
				{
					// Points each submitted link at the stored asset, or at null when no asset has
					// that ID.
					asset.Asset = db.Assets.FirstOrDefault(m => m.ID == asset.AssetId);
				}

				//if the session is new, add it
				if (viewModel.ID == Guid.Empty)
				{
					// An empty ID marks a new session: it gets a fresh ID and is added along with
					// its asset links.
					viewModel.ID = Guid.NewGuid();
					db.TelemetrySessions.Add(viewModel);
				}
				else
				{
					// First throws when no stored session has this ID. Assets is loaded so the
					// link comparison below sees the stored links.
					var dbEntity = db.TelemetrySessions.Include(m => m.Assets).First(m => m.ID == viewModel.ID);
					dbEntity.DateStarted = viewModel.DateStarted;
					dbEntity.DateEnded = viewModel.DateEnded;
					dbEntity.ZoneId = viewModel.ZoneId;
					dbEntity.CustomerId = viewModel.CustomerId;
					dbEntity.FacilityId = viewModel.FacilityId;

					//remove relationships to assets that were deleted
					foreach (var session in dbEntity.Assets.Except(viewModel.Assets, m => m.AssetId).Reverse())
					{
						dbEntity.Assets.Remove(session);
						// Removing the link through the DbSet marks its row for deletion instead
						// of only detaching it from the session.
						db.AssetTelemetrySessionRelationships.Remove(session);
					}

					//assign new assets to this session
					foreach (var asset in viewModel.Assets.Except(dbEntity.Assets, m => m.AssetId).Reverse())
					{
						// Links for newly submitted assets get a new ID and join the tracked
						// session, so SaveChanges inserts them.
						asset.ID = Guid.NewGuid();
						dbEntity.Assets.Add(asset);
					}
				}
				db.SaveChanges();

				// Returns the ID, including the one generated for a new session.
				return viewModel.ID;
			});
		}
	}
}
