/*
 * Serves activity data over HTTP and saves activities. List requests build a filter expression or
 * apply paging, then hand off to base-class or query-builder helpers. The paged list loads each
 * activity's zone and projects both into a row model, then subscribes the query builder to both
 * entity types. Lookup actions return prompts, qualification types or activities tied to a given
 * ID. Both save actions go through the same base save routine and differ only in whether the
 * posted form collection is passed along.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using Sylenix.Observable.Models;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Core.Database;

namespace QualaNor.Mvc.Controllers;

[JSViewModel]
public class ActivityIndexRowViewModel
{
    public Activity Activity { get; set; }
    public Zone Zone { get; set; }
}

public partial class ActivitiesController : Select2OptionsApiController<Activity, ActivityIndexFilter>
{
    public ActivitiesController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Supplies the base controller with the activity table as its query source.
    /// </summary>
    protected override IQueryable<Activity> DbSet => db.Activities;

    /// <summary>
    /// Turns an activity into a select option, using its ID as the value and its Name as the shown
    /// text.
    /// </summary>
    protected override Select2Option GetOption(Activity item)
    {
        return new Select2Option
        {
            id = item.ID,
            text = item.Name
        };
    }

    [HttpPost]
    public ApiResponse<ObservableResponse<Activity>> GetActivities(ActivityIndexFilter filter)
    {
        // The filter builds its own predicate, and both the filter and that predicate go to the
        // base GetManyWhere.
        var filterExpression = filter.GetExpression();

        return GetManyWhere(filter, filterExpression);
    }    

    [HttpPost]
    public async Task<ApiResponse<PagingResponse<ActivityIndexRowViewModel>>> GetFilteredActivities(PagingRequest<Activity, ActivityIndexFilter> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
            await this.BuildDbQuery<ActivityIndexRowViewModel>(dbContext =>
            {
                // When the client sends no ordering, the request is given a default in place: by
                // Name, then by ActivityCode. This mutates the incoming request before paging
                // reads it.
                if (request.OrderBy == null)
                    request.OrderBy = new OrderSelectorCollection
                    {
                        new OrderSelector
                        {
                            PropertyName = nameof(Activity.Name),
                        },
                        new OrderSelector
                        {
                            PropertyName = nameof(Activity.ActivityCode),
                        },
                    };

                // Include loads Zone with each activity so m.Zone is filled in the projection.
                // Page applies the request's filter, order and page window before each entity is
                // wrapped in a row model.
                return dbContext.Activities.Include(m => m.Zone).Page(request).Select<ActivityIndexRowViewModel>(m => new ActivityIndexRowViewModel()
                {
                    Activity = m,
                    Zone = m.Zone,
                });
            })
            .Subscribe<Activity>()
            .Subscribe<Zone>()
            .Execute(cancellationToken)
            .ConfigureAwait(false));
    }

    [HttpPost]
    public ApiResponse GetActivitiesOfType(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // An empty EntityId means no asset type was chosen, so every activity is returned.
            // Otherwise only activities whose AssetTypeId equals EntityId are returned.
            return getter.EntityId == Guid.Empty ?
                    getter.GetResponseAndSubscribe(db, m => m.Activities, null) :
                    getter.GetResponseAndSubscribe(db, m => m.Activities, m => m.AssetTypeId == getter.EntityId);
        });
    }

    [HttpPost]
    public ApiResponse GetActivityIssueReturnPrompts(ApiObservableGetter getter)
    {
        // Matches prompts whose Activities collection contains an activity with ID equal to
        // EntityId, so prompts shared by several activities are still found.
        return ApiResponseBuilder.Create(() =>
            getter.GetResponseAndSubscribe(db, m => m.ActivityIssueReturnPrompts,
                m => m.Activities.Select(m => m.ID).Contains(getter.EntityId)));
    }

    [HttpPost]
    public ApiResponse GetRequiredQualificationTypes(ApiObservableGetter getter)
    {
        // Same lookup as the prompts action, but over qualification types linked to the activity.
        return ApiResponseBuilder.Create(() =>
            getter.GetResponseAndSubscribe(db, m => m.QualificationTypes,
                m => m.Activities.Select(m => m.ID).Contains(getter.EntityId)));
    }

    [HttpGet]
    public ActionResult DownloadRwpFile(Guid id)
    {
        // FirstOrDefault yields null for an unknown id, which falls through to a 404 response.
        var activity = db.Activities.FirstOrDefault(r => r.ID == id);

        if (activity != null)
        {
            var mimeType = MimeTypes.GetMimeType(activity.RwpFileName);

            // Passing the stored file name makes the response a download under that name.
            return File(activity.RwpFileContents, mimeType, activity.RwpFileName);
        }
        else
        {
            return NotFound();
        }
    }

    [HttpPost]
    public async Task<ApiResponse<Guid>> SaveFormData(IFormCollection formData, Activity viewModel)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            // Passes the posted form collection so SaveItem can read fields beyond the bound
            // model.
            return await SaveItem(formData, viewModel).ConfigureAwait(false);
        });
    }

    [HttpPost]
    public async Task<ApiResponse<Guid>> Save(Activity viewModel)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            // Same save path as SaveFormData, but with no form collection.
            return await SaveItem(null, viewModel).ConfigureAwait(false);
        });
    }
}
