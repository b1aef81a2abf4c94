/*
 * Manages the sync clients registered with this installation, and can also make this installation
 * a client of another sync host. Each client action loads one SyncClient by ID, changes its flags
 * and saves. The paged list adds pending host-change counts after the page is loaded. Host setup
 * runs in order: validate the URL against the remote server, log in, get a sync access token, then
 * write the domain's sync settings in one transaction. The private helpers are shared by the
 * separate endpoints and by the combined offline setup.
 */
using Sylenix;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.EntityFramework;
using Sylenix.SignalR.MvcServer.Controllers;
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Http;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Helpers;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Sync.Extensions;
using QualaNor.Modules.Sync.Host;
using QualaNor.Modules.Sync.Models;
using QualaNor.Modules.Sync.Models.Filters;
using QualaNor.Modules.Sync.Resources;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UriParser = QualaNor.Client.Shared.Http.UriParser;

namespace QualaNor.Modules.Sync.Controllers
{
	/// <summary>
	/// The base constructor receives the CoreDbContext exposed as db, and the DbSet and GetOption
	/// overrides point the base Select2 paging at SyncClients and shape each option.
	/// </summary>
	public class SyncClientsController : Select2OptionsApiController<SyncClient, SyncClientIndexFilter>
	{
		/// <summary>
		/// A separate context holding the Domains table, used only when host settings are written
		/// in SetSyncHostUrlInternal.
		/// </summary>
		private readonly DomainDbContext domainDb;
		private readonly IPackageInformationService packageInfo;
		/// <summary>
		/// Used to reject a candidate host whose server ID belongs to a client tracked by this
		/// installation.
		/// </summary>
		private readonly ISyncSessionTracker syncSessionTracker;

		public SyncClientsController(CoreDbContext dbContext, DomainDbContext domainDbContext, IPackageInformationService packageInfo, ISyncSessionTracker syncSessionTracker) : base(dbContext)
		{
			this.domainDb = domainDbContext;
			this.packageInfo = packageInfo;
			this.syncSessionTracker = syncSessionTracker;
		}

		private static ILogger log => LogHelper.GetLogger<SyncClientsController>();

		protected override DbSet<SyncClient> DbSet => db.SyncClients;

		#region Action methods

		/// <summary>
		/// Single throws when the ID matches no row, so an unknown ID fails instead of doing
		/// nothing.
		/// </summary>
		[HttpPost]
		public ApiResponse ScheduleFullSync(Guid syncClientId)
		{
			return ApiResponseBuilder.Create(() =>
			{
				// If this client is already configured, then mark it as available for a full sync
				var syncClient = db.SyncClients.Single(x => x.ID == syncClientId);
				// This only sets the flag; no sync runs as part of this request.
				syncClient.FullSyncQueueStatus = FullSyncQueueStatus.Pending;
				db.SaveChanges();
			});
		}

		/// <summary>
		/// PauseSync and ResumeSync only flip IsSyncAllowed and keep the rest of the client's
		/// configuration.
		/// </summary>
		[HttpPost]
		public ApiResponse PauseSync(Guid syncClientId)
		{
			return ApiResponseBuilder.Create(() =>
			{
				var syncClient = db.SyncClients.Single(x => x.ID == syncClientId);
				syncClient.IsSyncAllowed = false;
				db.SaveChanges();
			});
		}

		[HttpPost]
		public ApiResponse ResumeSync(Guid syncClientId)
		{
			return ApiResponseBuilder.Create(() =>
			{
				var syncClient = db.SyncClients.Single(x => x.ID == syncClientId);
				syncClient.IsSyncAllowed = true;
				db.SaveChanges();
			});
		}

		/// <summary>
		/// This is a soft delete: the row stays, flagged and time-stamped in UTC.
		/// </summary>
		[HttpPost]
		public ApiResponse DeleteClient(Guid syncClientId)
		{
			return ApiResponseBuilder.Create(() =>
			{
				var syncClient = db.SyncClients.Single(x => x.ID == syncClientId);
				syncClient.IsDeleted = true;
				syncClient.DateDeleted = DateTime.UtcNow;
				syncClient.DateDisconnected = DateTime.UtcNow;

				// Delete any records from the SyncHostFullSyncEntries table associated with this client
				var syncHostFullSyncEntries = db.SyncHostFullSyncEntries.Where(m => m.SyncClientId == syncClientId);
				// The full-sync entries are removed outright, in the same SaveChanges as the flag,
				// so both are saved together.
				db.SyncHostFullSyncEntries.RemoveRange(syncHostFullSyncEntries);

				db.SaveChanges();
			});
		}

		[HttpPost]
		public Task<ApiResponse<PagingResponse<SyncClientIndexRowViewModel>>> GetFilteredSyncClients(PagingRequest<SyncClient, SyncClientIndexFilter> request, CancellationToken cancellationToken)
		{
			return ApiResponseBuilder.Create(async () =>
			{
				// Build a DB query from the request, which maps the results to view models
				var combinedQuery = this.BuildDbQuery<SyncClientIndexRowViewModel>(dbContext =>
				   {
					   // Paging is applied before the projection, so each row view model wraps
					   // exactly one SyncClient from the requested page.
					   var query = dbContext.SyncClients
						 .Page(request)
						 .Select(m => new SyncClientIndexRowViewModel
						 {
							 SyncClient = m
						 });

					   // Register a callback to include additional information in the results of the request above
					   query.RegisterExecutionCallback(pagingResponse =>
					   {
						   var clients = pagingResponse.Items.Select(item => item.SyncClient).ToArray();

						   var pendingCounts = dbContext.GetPendingHostChangesCountsForClients(clients);
						   foreach (var item in pagingResponse.Items)
						   {
							   long pendingHostRecordsCount;

							   // A client with no entry in the returned dictionary gets a count of
							   // 0.
							   item.PendingHostChangesCount = pendingCounts.TryGetValue(item.SyncClient.ID, out pendingHostRecordsCount) ? pendingHostRecordsCount : 0;
						   }
					   });

					   return query;
				   })
				  .Subscribe<SyncClient>() // Subscribe to changes to any SyncClient records available in the results
				  .Subscribe<SyncOccurrence>() // And all sync occurrences
				  .Subscribe<HostChangeEntry>() // And all pending host changes records
				  .Subscribe<HostFullSyncChangeEntry>(); // Plus all pending host full sync changes

				var pagingResponse = await combinedQuery.Execute(cancellationToken).ConfigureAwait(false);

				return pagingResponse;
			});
		}

		/// <summary>
		/// On success the response data is the normalized absolute URI of the host.
		/// </summary>
		[HttpPost]
		public async Task<ApiResponse<string>> CheckValidSyncHostUrl(string syncHostUrl)
		{
			return await ApiResponseBuilder.Create(async () =>
			{
				return await CheckValidSyncHostUrlInternal(syncHostUrl).ConfigureAwait(false);
			});
		}

		[HttpPost]
		public async Task<ApiResponse<UserDetails>> LoginToSyncHost(LoginViewModel model)
		{
			return await ApiResponseBuilder.Create(async () =>
			{
				return await LogInToSyncHostInternal(model).ConfigureAwait(false);
			});
		}

		[HttpPost]
		public async Task<ApiResponse> SetSyncHostUrl(SyncSetupViewModel request)
		{
			return await ApiResponseBuilder.Create(async () => await SetSyncHostUrlInternal(request).ConfigureAwait(false));
		}

		/// <summary>
		/// Each of the three stages wraps its failure in a new exception with a stage prefix and
		/// keeps the original as the inner exception. For example, a null login result throws
		/// inside the second try and is re-wrapped as "An error occurred when logging into the sync
		/// host. The username or password is incorrect.".
		/// </summary>
		[HttpPost]
		public async Task<ApiResponse> SetupOfflineSync(OfflineSyncSetupViewModel request)
		{
			return await ApiResponseBuilder.Create(async () =>
			{
				var absoluteSyncHostUri = string.Empty;
				try
				{
					//This call verifies that the apiversion and the serverid matches before setting up the connection.
					absoluteSyncHostUri = await CheckValidSyncHostUrlInternal(request.SyncHostUri).ConfigureAwait(true);
				}
				catch (Exception ex)
				{
					throw new Exception("An error occurred when validating the sync host url. " + ex.GetDisplayMessage(), ex);
				}

				UserDetails userDetails = null;
				try
				{
					// Login here uses request.SyncHostUri as given, while the setup stage below
					// uses the normalized absoluteSyncHostUri.
					userDetails = await LogInToSyncHostInternal(request).ConfigureAwait(true);
					//User login successful
					if (userDetails == null)
					{
						throw new Exception("The username or password is incorrect.");
					}
				}
				catch (Exception ex)
				{
					throw new Exception("An error occurred when logging into the sync host. " + ex.GetDisplayMessage(), ex);
				}

				try
				{
					//Set Up the sync settings;
					var syncSetupModel = new SyncSetupViewModel
					{
						SyncHostUserDetails = userDetails,
						Password = request.Password,
						SyncHostUri = absoluteSyncHostUri,
						Username = request.Username,
						SyncInterval = request.SyncInterval
					};

					// SetSyncHostUrlInternal logs in again with the same credentials before
					// requesting the access token.
					await SetSyncHostUrlInternal(syncSetupModel).ConfigureAwait(true);
				}
				catch (Exception ex)
				{
					throw new Exception("An error occurred when setting up the sync host url. " + ex.GetDisplayMessage(), ex);
				}
			});
		}

		/// <summary>
		/// "more" compares the total with the end of the requested window: with 45 results, Skip 20
		/// and Take 20, 45 &gt; 40 gives true.
		/// </summary>
		[HttpPost]
		public virtual Task<ApiResponse<Select2QueryResponse>> GetApplicationVersionOptions(PagingRequest<SyncClient, SyncClientIndexFilter> request, CancellationToken cancellationToken)
		{
			return ApiResponseBuilder.Create(async () =>
			{
				var pagingResponse = await db.SyncClients
						   .Page(request)
						   .Select(m => m.ApplicationVersion)
						   .GroupBy(m => m)
						   .Select(m => new ApplicationVersionGroup()
						   {
							   ApplicationVersion = m.Key,
							   Count = m.Count()
						   }).Execute(cancellationToken).ConfigureAwait(false);

				var apiResponse = new Select2QueryResponse
				{
					more = pagingResponse.TotalResultsCount > request.Skip + request.Take,
					results = pagingResponse.Items.Select(m => GetApplicationVersionOption(m))
				};

				return apiResponse;
			});
		}

		/// <summary>
		/// Builds a single option from a version string alone. With no count, the text is just the
		/// version.
		/// </summary>
		[HttpPost]
		public ApiResponse GetApplicationVersionOption(string id)
		{
			return (ApiResponse)ApiResponseBuilder.Create(() =>
			{
				var value = new ApplicationVersionGroup { ApplicationVersion = id, Count = null }; //Set the count to null so it doesn't print uselessly to the screen
				return GetApplicationVersionOption(value);
			});
		}

		protected override Select2Option GetOption(SyncClient item)
		{
			return new Select2Option
			{
				id = item.ID,
				text = item.MachineName
			};
		}

		#endregion

		#region Private member methods

		/// <summary>
		/// Version "5" with a count of 3 gives the text "5 (3)", and a null count gives "5".
		/// </summary>
		private Select2Option GetApplicationVersionOption(ApplicationVersionGroup group)
		{
			return new Select2Option
			{
				id = group.ApplicationVersion,
				text = group.Count != null ? $"{group.ApplicationVersion} ({group.Count})" : group.ApplicationVersion
			};
		}

		/// <summary>
		/// Parses the input, checks that the remote API version is accepted, and then fetches the
		/// remote server ID. It throws if that ID equals this installation's own ServerId or
		/// belongs to one of its tracked clients. The returned string is the parsed absolute URI,
		/// not the raw input.
		/// </summary>
		private async Task<string> CheckValidSyncHostUrlInternal(string syncHostUrl)
		{
			//This URL parsing forces the URL out the way it was intended.
			var uriParser = new UriParser();
			var syncHostUri = uriParser.ParseUri(syncHostUrl);

			using (var qualaNorClient = new QualaNorClient(syncHostUri, HttpHelper.ALLOW_ALL_CERTIFICATES))
			{
				var apiVersionResponse = await qualaNorClient.CheckApiVersion().ConfigureAwait(false);
				if (!apiVersionResponse.Successful)
				{
					throw new Exception(apiVersionResponse.Message);
				}

				//Check the sync server id to prevent configuring up self as server and client
				var syncServeridResponse = await qualaNorClient.GetSyncServerId().ConfigureAwait(false);
				if (!syncServeridResponse.Successful)
				{
					throw new Exception(syncServeridResponse.Message);
				}
				if (HostSyncManager.ServerId == syncServeridResponse.Data)
				{
					throw new InvalidOperationException(LocalizedText.SyncClientsController_Exception_ConfigureSelfAsHost);
				}

				if (syncSessionTracker.ContainsClientServerId(syncServeridResponse.Data))
				{
					throw new InvalidOperationException(LocalizedText.SyncClientsController_Exception_ConfigureClientAsHost);
				}
			}

			return syncHostUri.AbsoluteUri;
		}

		/// <summary>
		/// Returns whatever Login returns, and callers treat null as wrong credentials.
		/// </summary>
		private async Task<UserDetails> LogInToSyncHostInternal(LoginViewModel model)
		{
			using (var qualaNorClient = new QualaNorClient(model.SyncHostUri, HttpHelper.ALLOW_ALL_CERTIFICATES))
			{
				return await qualaNorClient.Login(model).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The network phase stores the user details, access token and thumbprint in locals before
		/// the client is disposed, and the database phase below uses only those values.
		/// </summary>
		private async Task SetSyncHostUrlInternal(SyncSetupViewModel request)
		{
			log.Debug(m => m("Setting up '{0}' as the sync host...", new object[] { request.SyncHostUri }), null);

			string accessToken;
			string lastServerThumbprint;
			UserDetails syncHostUserDetails;
			using (var qualaNorClient = new QualaNorClient(request.SyncHostUri, HttpHelper.ALLOW_ALL_CERTIFICATES))
			{
				var syncHostUri = new Uri(request.SyncHostUri, UriKind.Absolute);

				syncHostUserDetails = await qualaNorClient.Login(request).ConfigureAwait(false);
				if (syncHostUserDetails == null)
				{
					throw new Exception("The username or password is incorrect.");
				}
				// The token request is labelled with the package display name, the SyncClient
				// display name and this machine's name.
				var clientName = $"{packageInfo.DisplayName} ({typeof(SyncClient).GetDisplayName()}) - {ClientSyncManager.MachineName}";

				accessToken = await qualaNorClient.GetSyncAccessToken(clientName).ConfigureAwait(false);
				// The thumbprint seen during these calls is stored on the domain with the URL and
				// token.
				lastServerThumbprint = qualaNorClient.LastServerThumbprint;
			}

			// With EF Core, a transaction started by user code must run inside the execution
			// strategy, and the whole lambda, including the new context and transaction, reruns on
			// a retry.
			var executionStrategy = db.Database.CreateExecutionStrategy();
			executionStrategy.Execute(() =>
			{
				using (var coreDb = new CoreDbContext(AuthContext.FullSystemAccess))
				{
					//Lets do this in a transaction incase the domain/sync records are not saved in the same db context instance
					// This is really just for the tests which seem to fail to setup client sync as a database lock occurs due to the 
					// different CoreDbContext instances.
					using (var transaction = coreDb.Database.BeginTransaction())
					{
						// First throws if the current auth domain has no Domains row.
						var domain = domainDb.Domains.First(m => m.ID == db.Auth.DomainId);
						domain.SyncHostUrl = request.SyncHostUri;
						domain.SyncHostAccessToken = accessToken;
						domain.SyncInterval = request.SyncInterval;
						domain.SyncHostCertificateThumbprint = lastServerThumbprint;
						domain.SyncMode = Core.Sync.Interfaces.SyncMode.Periodic;

						//Generate a new client sync id
						domain.ClientSyncId = Guid.NewGuid();

						// .Value throws if the host returned no domain ID. When the IDs differ,
						// the local domain is re-keyed to the host's ID through both contexts
						// before anything is saved.
						var serverDomainId = syncHostUserDetails.DomainId.Value;
						if (domain.ID != serverDomainId)
						{
							domainDb.ChangeDomainId(coreDb, domain.ID, serverDomainId);
						}

						coreDb.DirectSave(); //Even though we are setting up client sync - we don't want to sync any new records.
						// coreDb is saved first, then domainDb, and the commit comes last, so a
						// failure in either save leaves the transaction uncommitted.
						domainDb.SaveChanges();
						transaction.Commit();
					}
				}
			});

			log.Info(m => m("'{0}' has been set as the sync host.", new object[] { request.SyncHostUri }), null);
		}

		#endregion

		#region Private types

		/// <summary>
		/// The projection target for version grouping. Count is nullable so a single lookup can
		/// leave it out.
		/// </summary>
		private class ApplicationVersionGroup
		{
			public string ApplicationVersion { get; set; }

			public int? Count { get; set; }
		}

		#endregion
	}
}
