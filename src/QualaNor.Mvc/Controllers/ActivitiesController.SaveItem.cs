using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers;

public partial class ActivitiesController
{
    /// <summary>
    /// Adds the activity when its ID is empty, otherwise updates the stored one; returns its ID. A
    /// file in the posted form becomes the activity's RWP file; without one the stored file is
    /// kept.
    /// </summary>
    private async Task<Guid> SaveItem(IFormCollection formData, Activity viewModel)
    {
        Activity activity;
        if (viewModel.ID == Guid.Empty)
        {
            viewModel.ID = Guid.NewGuid();
            db.Activities.Add(viewModel);
            activity = viewModel;
        }
        else
        {
            activity = db.Activities.Include(m => m.SensorSettings).First(m => m.ID == viewModel.ID);
            activity.Name = viewModel.Name;
            activity.ActivityCode = viewModel.ActivityCode;
            activity.IsEnabled = viewModel.IsEnabled;
            activity.AssetTypeId = viewModel.AssetTypeId;
            activity.ZoneId = viewModel.ZoneId;
            activity.StartDate = viewModel.StartDate;
            activity.EndDate = viewModel.EndDate;
            activity.DoseProfileConfiguration = viewModel.DoseProfileConfiguration;
            activity.Hp10DoseLimit = viewModel.Hp10DoseLimit;
            activity.Hp07DoseLimit = viewModel.Hp07DoseLimit;
            activity.CustomerId = viewModel.CustomerId;
            activity.FacilityId = viewModel.CustomerId == null ? null : viewModel.FacilityId;

            // Settings of the same kind are updated in place; other settings replace them.
            if (viewModel.SensorSettings != null)
            {
                if (activity.SensorSettings != null && activity.SensorSettings.GetType() == viewModel.SensorSettings.GetType())
                {
                    viewModel.SensorSettings.ID = activity.SensorSettings.ID;
                    db.Entry(activity.SensorSettings).CurrentValues.SetValues(viewModel.SensorSettings);
                }
                else
                {
                    viewModel.SensorSettings.ID = Guid.NewGuid();
                    activity.SensorSettings = viewModel.SensorSettings;
                }
            }
        }

        var file = formData?.Files.FirstOrDefault();
        if (file != null)
        {
            using var stream = new MemoryStream();
            await file.CopyToAsync(stream).ConfigureAwait(false);
            activity.RwpFileContents = stream.ToArray();
            activity.RwpFileName = file.FileName;
        }

        db.SaveChanges();
        return activity.ID;
    }
}
