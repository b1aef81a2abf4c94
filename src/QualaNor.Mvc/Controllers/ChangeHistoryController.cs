/*
 * Serves change history entries over the CoreDbContext. The DbSet and GetOption overrides give the
 * Select2OptionsApiController base its source and option labels. The paged endpoint loads entries
 * together with their users, pages them, and wraps each entry with its user in a
 * ChangeHistoryRowViewModel.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class ChangeHistoryController : Select2OptionsApiController<ChangeHistoryEntry, ChangeHistoryFilter>
    {
        public ChangeHistoryController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override Select2Option GetOption(ChangeHistoryEntry item)
        {
            // The label joins the entity type's full name and the timestamp's default string form
            // with a single space.
            return new Select2Option
            {
                id = item.ID,
                text = item.EntityClrTypeFullName + " " + item.Timestamp.ToString()
            };
        }

        protected override IQueryable<ChangeHistoryEntry> DbSet => db.ChangeHistory;

        public virtual async Task<ApiResponse<PagingResponse<ChangeHistoryRowViewModel>>> GetFilteredChangeHistory(PagingRequest<ChangeHistoryEntry, ChangeHistoryFilter> request, CancellationToken cancellationToken)
{
    return await ApiResponseBuilder.Create(async () =>
            {
                        // Include loads the User navigation before paging. Select then projects
                        // each paged entry into a row carrying the entry and its user, while
                        // Subscribe still names ChangeHistoryEntry as the subscribed type.
                        var results = await this.BuildDbQuery(dbContext => 
            dbContext.ChangeHistory
            .Include(m => m.User)
            .Page(request)
                .Select(m => new ChangeHistoryRowViewModel
                {
                    Entry = m,
                    User = m.User
                }))
                
                .Subscribe<ChangeHistoryEntry>()
                .Execute(cancellationToken).ConfigureAwait(false); return results;
                });
        }

    }
}
