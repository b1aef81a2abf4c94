/*
 * Reads and stores the caller's view settings, each result wrapped in an ApiResponse. GetOne maps
 * a URL to a ViewSetting subtype and returns the caller's stored row of that type or a fresh
 * default; Save replaces a user's setting by deleting the matching old row and inserting the
 * posted one.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Authentication;
using QualaNor.Mvc.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

#pragma warning disable 1591

namespace QualaNor.Mvc.Controllers
{
	[Authorize]
	public class ViewSettingsController : Controller
	{
		private readonly CoreDbContext db;
		private readonly IAuthContext authcontext;

		public ViewSettingsController(CoreDbContext dbContext, IAuthContext authcontext)
		{
			this.db = dbContext;
			this.authcontext = authcontext;
		}

		[HttpPost]
		public ApiResponse GetOne(string url)
		{
			return ApiResponseBuilder.Create(() =>
			{
				// The URL selects which ViewSetting subtype to load; a null entry is reported as a
				// missing type.
				var type = ViewSetting.Lookup[url];
				if (type == null)
				{
					throw new ArgumentNullException("type", string.Format(LocalizedText.ViewSettingsController_GetOne_ViewSettingTypeNotFound, url));
				}

				ViewSetting l_ret = null;
				if (this.authcontext.AccessType == AccessType.User)
				{
					 // Rows are loaded into a list before the runtime type is matched, so the type
					 // check runs in memory over all of this user's settings.
					 l_ret = this.db.ViewSettings.Where(m => m.UserId == this.authcontext.Id)
	                    .ToList()
	                    .FirstOrDefault(t => t.GetType() == type);
				}
				else if (this.authcontext.AccessType == AccessType.Device)
				{
					l_ret = this.db.ViewSettings.Where(m => m.TokenId== this.authcontext.Id)
	                    .ToList()
	                    .FirstOrDefault(t => t.GetType() == type);

				}
				else
				{
					throw new NotSupportedException(string.Format(LocalizedText.ViewSettingsController_GetOne_UnsupportedAccessType, this.authcontext.AccessType));
				}

                // When nothing is stored, an unsaved default of the requested type is returned, so
                // a caller with no row still gets a usable setting.
                var viewModel = l_ret ?? (ViewSetting) Activator.CreateInstance(type);

				return viewModel;
			});
		}

		public ApiResponse Save(ViewSetting viewModel)
		{
			return ApiResponseBuilder.Create(() =>
			{
				if (authcontext.AccessType != AccessType.User)
				{
					throw new SecurityException(LocalizedText.ViewSettingsController_Save_OnlyUsersCanChange);
				}

				var existing = db.ViewSettings.FirstOrDefault(m => m.ID == viewModel.ID);
				if (existing != null)
				{
					if (existing.UserId != authcontext.Id)
					{
						throw new SecurityException(LocalizedText.ViewSettingsController_Save_ModifyPermissionDenied);
					}
					db.ViewSettings.Remove(existing);
				}

				// A fresh ID is assigned on every save, even when an existing row is replaced, so
				// clients must keep the returned ID.
				viewModel.ID = Guid.NewGuid();
				viewModel.UserId = this.authcontext.Id;

				db.ViewSettings.Add(viewModel);
				db.SaveChanges();

				return viewModel;
			});
		}
	}
}
