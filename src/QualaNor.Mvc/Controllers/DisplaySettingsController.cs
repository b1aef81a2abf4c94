/*
 * Reads and replaces display settings for signed-in users. GetOne returns the settings that
 * DisplaySettings.GetDisplaySettings derives from the auth context. Save first checks that the
 * posted settings belong to the caller's facility and customer. It then deletes the stored row, or
 * takes the current settings as the prior state when no row exists. Uniqueness flags that are
 * being switched on are checked against existing data, and the posted settings are inserted as a
 * new row.
 */
using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using static Sylenix.Mvc.Builders.ApiResponseBuilder;
using LocalizedText = QualaNor.Mvc.Resources.LocalizedText;

namespace QualaNor.Mvc.Controllers
{
    [Authorize]
    public class DisplaySettingsController : Controller
    {
        readonly CoreDbContext db;
        readonly IAuthContext authcontext;

        public DisplaySettingsController(CoreDbContext dbContext, IAuthContext authcontext)
        {
            db = dbContext;
            this.authcontext = authcontext;
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse GetOne()
        {
            return Create(() =>
            {
                return DisplaySettings.GetDisplaySettings(authcontext);
            });
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse Save(DisplaySettings viewModel)
        {
            return Create(() =>
            {
                // Settings for another facility or customer are rejected with a SecurityException
                // before anything is read or changed.
                if (viewModel.FacilityId != authcontext.FacilityId
                    || viewModel.CustomerId != authcontext.CustomerId)
                    throw new SecurityException(LocalizedText.DisplaySettingsController_Save_ModifyPermissionDenied);
                // An existing row is removed rather than updated; when none matches, the settings
                // from the auth context act as the previous values for the flag checks below.
                var entity = db.DisplaySettings.FirstOrDefault(m => m.ID == viewModel.ID);
                if (entity != null)
                {
                    db.DisplaySettings.Remove(entity);
                }
                else
                {
                    entity = DisplaySettings.GetDisplaySettings(authcontext);
                }

                // The duplicate check runs only when the flag goes from off to on. For example,
                // enabled activities with codes A, A and B group into A(2) and B(1), so A is
                // reported and the save fails. Disabled activities and empty codes are ignored.
                if (viewModel.IsUniqueActivityCodeRequired
                    && !entity.IsUniqueActivityCodeRequired)
                {
                    var duplicatedActivityCode = db.Activities.Where(m => m.IsEnabled && !string.IsNullOrEmpty(m.ActivityCode))
                        .GroupBy(m => m.ActivityCode)
                        .Where(m => m.Count() > 1)
                        .Select(m => m.Key)
                        .FirstOrDefault();
                    if (duplicatedActivityCode != null)
                        throw new System.InvalidOperationException(string.Format(
                            Resources.LocalizedText.DisplaySettingsController_Save_InvalidOperationException_DuplicateActivityCode,
                            duplicatedActivityCode));
                }

                // Same off-to-on rule for user numbers, counting only enabled users with a
                // non-empty UserNumber.
                if (viewModel.IsUniqueUserNumberRequired
                    && !entity.IsUniqueUserNumberRequired)
                {
                    var duplicatedUserNumber = db.Users.Where(m => m.IsEnabled && !string.IsNullOrEmpty(m.UserNumber))
                        .GroupBy(m => m.UserNumber)
                        .Where(m => m.Count() > 1)
                        .Select(m => m.Key)
                        .FirstOrDefault();
                    if (duplicatedUserNumber != null)
                        throw new System.InvalidOperationException(string.Format(
                            Resources.LocalizedText.DisplaySettingsController_Save_InvalidOperationException_DuplicateUserNumber,
                            duplicatedUserNumber));
                }

                // A fresh ID keeps the added row apart from the deleted entity still tracked under
                // the old key, so the Remove and the Add go through in one SaveChanges.
                viewModel.ID = Guid.NewGuid();
                db.DisplaySettings.Add(viewModel);
                db.SaveChanges();

                // The client receives the saved settings carrying the new ID.
                return viewModel;
            });
        }
    }
}
