/*
 * Serves user qualifications to the client. GetOption builds dropdown text from the qualification
 * type's code and the user's full name. Validate takes a new user and their qualifications, gives
 * them fresh IDs and inserts them inside the context's non-commit transaction helper. Save either
 * inserts or updates depending on the ID. The paged list returns each qualification together with
 * its user and type.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.IssueReturn.Enterprise.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers; 

/// <summary>
/// One list row: the qualification with its User and Type copied out next to it.
/// </summary>
[JSViewModel]
public class UserQualificationIndexRowViewModel {
	public UserQualification UserQualification { get; set; }
	public User User { get; set; }
	public QualificationType Type { get; set; }
}

[JSViewModel]
public class UserQualificationsValidateRequest {
	public ICollection<UserQualification> UserQualifications { get; set; }
	public User User { get; set; }
}

public class UserQualificationsController : Select2OptionsApiController<UserQualification, UserQualificationIndexFilter>
{

	public UserQualificationsController(CoreDbContext dbContext) : base(dbContext) { }

	/// <summary>
	/// GetOption reads Type.Code and User.FullName, so items from this set need both navigations.
	/// </summary>
	protected override DbSet<UserQualification> DbSet => db.UserQualifications.LazyLoad(m => m.Type).LazyLoad(m => m.User);

	protected override Select2Option GetOption(UserQualification item)
	{
		return new Select2Option {
			id = item.ID,
			text = $"{item.Type.Code}: {item.User.FullName}"
		};
	}

	[HttpPost]
	public ApiResponse Validate(UserQualificationsValidateRequest request) {
		return ApiResponseBuilder.Create(() => {
			// A null or empty list skips all database work, and the response is still built.
			if (request.UserQualifications != null && request.UserQualifications.Any()) {
				db.ExecuteNonCommitTransaction(() => {
					// Every qualification gets the user's new ID as UserId. Find leaves Type null
					// when no type has that TypeId.
					request.User.ID = Guid.NewGuid();
					foreach (var userQualification in request.UserQualifications) {
						userQualification.Type = db.QualificationTypes.Find(userQualification.TypeId);
						userQualification.UserId = request.User.ID;
						userQualification.ID = Guid.NewGuid();
						db.Users.Add(request.User);
						db.UserQualifications.Add(userQualification);
					}
					// One SaveChanges covers the user and all the qualifications, inside the
					// transaction wrapper.
					db.SaveChanges();
				});
			}
		});
	}

	[HttpPost]
	public ApiResponse Save(UserQualification viewModel) {
		return ApiResponseBuilder.Create(() => {
			if (viewModel.ID == Guid.Empty)
			{
				viewModel.ID = Guid.NewGuid();
				db.UserQualifications.Add(viewModel);
			}
			else
			{
				// First throws when no row has this ID. Only these four fields are copied onto the
				// stored row.
				var dbItem = db.UserQualifications.First(m => m.ID == viewModel.ID);
				dbItem.UserId = viewModel.UserId;
				dbItem.TypeId = viewModel.TypeId;
				dbItem.DateQualified = viewModel.DateQualified;
				dbItem.ManualExpiryDate = viewModel.ManualExpiryDate;
			}
			db.SaveChanges();
		});
	}

	[HttpPost]
	public Task<ApiResponse<PagingResponse<UserQualificationIndexRowViewModel>>> GetFilteredUserQualifications(PagingRequest<UserQualification, UserQualificationIndexFilter> request, CancellationToken cancellationToken)
	{
		return ApiResponseBuilder.Create(async () => {
			// The Includes come before paging, so each paged row carries its User and Type. The
			// projection comes after paging, so page size counts qualifications.
			return await this.BuildDbQuery(dbContext =>
				dbContext.UserQualifications
					.Include(m => m.Type)
					.Include(m => m.User)
					.Page(request)
					.Select(m => new UserQualificationIndexRowViewModel { UserQualification = m, User = m.User, Type = m.Type}))
				.Subscribe<UserQualification>()
				.Subscribe<User>()
				.Subscribe<QualificationType>()
				.Execute(cancellationToken)
				.ConfigureAwait(false);
		});
	}
}
