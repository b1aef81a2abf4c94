/*
 * Serves API endpoints over stored sync entry failures. Paged queries built from a filtered
 * request either return rows or group failures by entity CLR type name or exception type name to
 * make Select2 dropdown options with counts. Two private helpers build each option label by
 * stripping generic brackets and namespaces; the single-id endpoints reuse them without a count.
 * Retry and RetryMany reset RetryCount to zero on tracked entities and save, leaving State
 * untouched.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.SyncQueueing.Models.Filters;
using QualaNor.Modules.SyncQueueing.Resources;

namespace QualaNor.Modules.SyncQueueing.Controllers
{
	public class SyncEntryFailuresController : ApiController<CoreDbContext, SyncEntryFailure>
	{
		public SyncEntryFailuresController(CoreDbContext dbContext)
			: base(dbContext)
		{}


		[HttpPost]
		public virtual Task<ApiResponse<Select2QueryResponse>> GetEntityTypeOptions(PagingRequest<SyncEntryFailure, SyncEntryFailureIndexFilter> request, CancellationToken cancellationToken)
		{
			return ApiResponseBuilder.Create(async () => {
				// Grouping runs after Page(request), so the request's filter and paging decide
				// which failures are grouped and counted.
				var burf = await db.SyncEntryFailures.Page(request)
				                        .Select(m => m.EntityClrTypeFullName)
				                        .GroupBy(m => m)
				                        .Select(m => new EntityClrTypeGroup { EntityClrTypeFullName = m.Key, Count = m.Count() })
				                        .Execute(cancellationToken)
				                        .ConfigureAwait(false);

				// more tells Select2 whether another page exists. With TotalResultsCount 45, Skip
				// 20 and Take 20, 45 > 40 gives true; with Skip 40, 45 > 60 gives false.
				return new Select2QueryResponse {
					more = (burf.TotalResultsCount > (request.Skip + request.Take)),
					results = burf.Items.Select(m => GetEntityTypeOption(m))
				};
			});
		}


		[HttpPost]
		public virtual Task<ApiResponse<Select2QueryResponse>> GetExceptionTypeOptions(PagingRequest<SyncEntryFailure, SyncEntryFailureIndexFilter> request, CancellationToken cancellationToken)
		{
			return ApiResponseBuilder.Create(async () => {
				var burf = await db.SyncEntryFailures.Page(request)
				                        .Select(m => m.ExceptionInfo.FullTypeName)
				                        .GroupBy(m => m)
				                        .Select(m => new ExceptionTypeGroup { ExceptionTypeFullName = m.Key, Count = m.Count() })
				                        .Execute(cancellationToken)
				                        .ConfigureAwait(false);

				return new Select2QueryResponse {
					more = (burf.TotalResultsCount > (request.Skip + request.Take)),
					results = burf.Items.Select(m => GetExceptionTypeOption(m))
				};
			});
		}


		[HttpPost]
		public Task<ApiResponse> Retry(Guid syncEntryFailureId)
		{
			return ApiResponseBuilder.Create(async () => {
				// Looks the failure up by ID. An unknown id throws InvalidOperationException with
				// a localized message instead of doing nothing.
				var failure = db.SyncEntryFailures.FirstOrDefault(m => (m.ID == syncEntryFailureId));
				if (failure == null) {
					throw new InvalidOperationException(LocalizedText.SyncEntryFailuresController_Retry_SyncEntryFailureNotFound);
				}

				// Only RetryCount changes; State and the stored exception details stay as they
				// are.
				failure.RetryCount = 0;
				db.SaveChanges();
			});
		}

		[HttpPost]
		public Task<ApiResponse> RetryMany()
		{
			return ApiResponseBuilder.Create(async () => {
				// Only entries in the Unresolved state are reset. All of them are loaded into
				// memory before the update.
				var failures = db.SyncEntryFailures
				                 .Where(m => m.State == SyncEntryFailureState.Unresolved)
				                 .ToArray();

				// With no unresolved entries, the method returns before SaveChanges is called.
				if (failures.Length == 0) {
					return;
				}

				foreach(var item in failures) {
					// Effectively a retry
					item.RetryCount = 0;
				}

				// A single SaveChanges writes every reset count together.
				db.SaveChanges();
			});
		}


		[HttpPost]
		public ApiResponse GetEntityTypeOption(string id)
		{
			// A null Count makes the helper emit the bare short name with no count suffix.
			return ApiResponseBuilder.Create(() => GetEntityTypeOption(new EntityClrTypeGroup { EntityClrTypeFullName = id, Count = null }));
		}

		[HttpPost]
		public ApiResponse GetExceptionTypeOption(string id)
		{
			return ApiResponseBuilder.Create(() => GetExceptionTypeOption(new ExceptionTypeGroup { ExceptionTypeFullName = id, Count = null }));
		}


		[HttpPost]
		public Task<ApiResponse<PagingResponse<SyncEntryFailureIndexRowViewModel>>> GetFilteredSyncEntryFailures(PagingRequest<SyncEntryFailure, SyncEntryFailureIndexFilter> request, CancellationToken cancellationToken)
		{
			return ApiResponseBuilder.Create(async () => {
				// The row query goes through BuildDbQuery and Subscribe<SyncEntryFailure>() before
				// it runs. Each row wraps the whole entity.
				var response = await this.BuildDbQuery(dbContext => dbContext.SyncEntryFailures.Page(request)
				                                                           .Select(m => new SyncEntryFailureIndexRowViewModel {
					                                                           SyncEntryFailure = m
				                                                           }))
				                         .Subscribe<SyncEntryFailure>()
				                         .Execute(cancellationToken)
				                         .ConfigureAwait(false);

				return response;
			});
		}

		/// <summary>
		/// Same query as GetFilteredSyncEntryFailures, but rows are projected into the overview
		/// view model.
		/// </summary>
		[HttpPost]
		public async Task<ApiResponse> GetOverview(PagingRequest<SyncEntryFailure, SyncEntryFailureIndexFilter> request, CancellationToken cancellationToken)
		{
			return (await ApiResponseBuilder.Create(async () => {
				var response = await this.BuildDbQuery(dbContext => dbContext.SyncEntryFailures.Page(request)
				                                                           .Select(m => new SyncEntryFailureOverviewViewModel {
					                                                           SyncEntryFailure = m
				                                                           }))
				                         .Subscribe<SyncEntryFailure>()
				                         .Execute(cancellationToken)
				                         .ConfigureAwait(false);

				return response;
			})
				.ConfigureAwait(false));
		}



		private Select2Option GetEntityTypeOption(EntityClrTypeGroup group)
		{
			// Text before the first '[' drops generic arguments, and the last dot segment drops
			// the namespace. "A.B.Order" with Count 3 gives "Order (3)", and "A.B.List`1[[X.Y]]"
			// gives "List`1". A null type name makes Split throw.
			var name = group.EntityClrTypeFullName.Split('[')[0]
				.Split('.')
				.LastOrDefault();

			return new Select2Option {
				id = group.EntityClrTypeFullName,
				text = group.Count.HasValue ? $"{name} ({group.Count})" : name
			};
		}

		/// <summary>
		/// Shortens exception type names by the same rule as entity type names, keeping the full
		/// name as the option id.
		/// </summary>
		private Select2Option GetExceptionTypeOption(ExceptionTypeGroup group)
		{
			var name = group.ExceptionTypeFullName.Split('[')[0]
				.Split('.')
				.LastOrDefault();

			return new Select2Option {
				id = group.ExceptionTypeFullName,
				text = group.Count.HasValue ? $"{name} ({group.Count})" : name
			};
		}


		/// <summary>
		/// Target of the grouped projection. Count is null when the option is built for a single
		/// id, not from a query.
		/// </summary>
		private class EntityClrTypeGroup
		{
			public string EntityClrTypeFullName { get; set; }
			public int? Count { get; set; }
		}

		private class ExceptionTypeGroup
		{
			public string ExceptionTypeFullName { get; set; }
			public int? Count { get; set; }
		}
	}
}
