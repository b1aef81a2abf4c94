/*
 * Serves qualification types to the client: dropdown options, saving, and a paged list. Save uses
 * the ID to choose its path. An empty ID inserts a new record whose asset-type-category links are
 * stamped with the new ID. Any other ID loads the stored record with its links, copies the scalar
 * fields and brings the link set in line with the request, matching links by AssetTypeCategoryId.
 * A single SaveChanges then commits either path.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.IssueReturn.Enterprise.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace QualaNor.Mvc.Controllers;

public class QualificationTypesController : Select2OptionsApiController<QualificationType, QualificationTypeIndexFilter> {
	private readonly IAuthContext authcontext;
	public QualificationTypesController(CoreDbContext dbContext, IAuthContext authcontext) : base(dbContext) {
		this.authcontext = authcontext;
	}

	protected override DbSet<QualificationType> DbSet => db.QualificationTypes;

	/// <summary>
	/// Example: Code "Q1" and Name "Forklift" give the text "Q1: Forklift".
	/// </summary>
	protected override Select2Option GetOption(QualificationType item) {
		return new Select2Option {
			id = item.ID,
			text = $"{item.Code}: {item.Name}"
		};
	}

	[HttpPost]
	public ApiResponse Save(QualificationType viewModel) {
		return ApiResponseBuilder.Create(() => {
			// The links must get the new ID before Add, so each one refers to the record being
			// inserted.
			if(viewModel.ID == Guid.Empty) {
				viewModel.ID = Guid.NewGuid();
				foreach (AssetTypeCategoryQualificationTypeRelationship assetTypeCategoryQualificationTypeRelationship in viewModel.AssetTypeCategories) {
					assetTypeCategoryQualificationTypeRelationship.QualificationTypeId = viewModel.ID;
				}
				db.QualificationTypes.Add(viewModel);
			}
			else {
				// The Include loads the stored links, which the two loops below compare against;
				// First throws when no row has this ID.
				var dbItem = db.QualificationTypes.Include(m => m.AssetTypeCategories).First(m => m.ID == viewModel.ID);
				dbItem.Name = viewModel.Name;
				dbItem.Code = viewModel.Code;
				dbItem.ExpirationPeriod = viewModel.ExpirationPeriod;
				dbItem.IsRequiredForAllIssue = viewModel.IsRequiredForAllIssue;
				dbItem.IsClassified = viewModel.IsClassified;
				dbItem.WorkerType = viewModel.WorkerType;
				dbItem.PeriodType = viewModel.PeriodType;

				// This takes the stored links whose category is missing from the request. Each is
				// removed from both the collection and the DbSet, so its row is deleted. Reverse
				// buffers the sequence before the loop changes the collection. Example: stored {A,
				// B} and incoming {B, C} remove A.
				foreach (var item in dbItem.AssetTypeCategories
					.Except(viewModel.AssetTypeCategories, m => m.AssetTypeCategoryId)
					.Reverse()) {
					dbItem.AssetTypeCategories.Remove(item);
					db.AssetTypeCategoryQualificationTypeRelationships.Remove(item);
				}

				// In the same example this adds C. New links go in through dbItem's collection,
				// which ties them to dbItem.
				foreach (var item in viewModel.AssetTypeCategories
					.Except(dbItem.AssetTypeCategories, m => m.AssetTypeCategoryId)
					.Reverse()) {
					dbItem.AssetTypeCategories.Add(item);
				}
			}
			db.SaveChanges();
		});
	}

	[HttpPost]
	public Task<ApiResponse<PagingResponse<QualificationType>>> GetFilteredQualificationTypes(PagingRequest<QualificationType, QualificationTypeIndexFilter> request, CancellationToken cancellationToken) {
		return ApiResponseBuilder.Create(async () => {

			return await this.BuildDbQuery(dbContext =>
				dbContext.QualificationTypes
					.Page(request))
				.Subscribe<QualificationType>()
				.Execute(cancellationToken)
				.ConfigureAwait(false);
		});
	}
}
