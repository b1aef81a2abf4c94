/*
 * Serves passive dosimetry records through API actions, building on a generic options controller
 * that reads the PassiveDosimetryRecords set. Save inserts or updates a record. The filtered query
 * returns records page by page together with their users. Options are labelled by user and issue
 * month, and GetNextIssueNumber numbers records per user and issue period.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.TldDose.Models;
using QualaNor.Modules.TldDose.Models.Filters;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.TldDose.Controllers
{
    public class PassiveDosimetryRecordsController : Select2OptionsApiController<PassiveDosimetryRecord, PassiveDosimetryRecordIndexFilter>
    {
        public PassiveDosimetryRecordsController(CoreDbContext dbContext) : base(dbContext)
        {
            
        }
        protected override DbSet<PassiveDosimetryRecord> DbSet => db.PassiveDosimetryRecords;
        /// <summary>
        /// The label is the user's text plus the period as month and four-digit year. For example,
        /// March 2024 gives "&lt;user&gt; - 03-2024", and a record with no user gives " - 03-2024".
        /// </summary>
        protected override Select2Option GetOption(PassiveDosimetryRecord item)
        {
            return new Select2Option()
            {
                id = item.ID,
                text = item.User?.ToString() + " - " + item.IssuePeriod.ToString("MM-yyyy")
            };
        }

        [HttpPost]
        public ApiResponse Save(PassiveDosimetryRecord viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID marks a new record, which gets a fresh GUID and is added; any other
                // ID edits the stored row.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.PassiveDosimetryRecords.Add(viewModel);
                }
                else
                {
                    // Only the fields copied below are overwritten on the loaded entity, and every
                    // other column keeps its stored value.
                    PassiveDosimetryRecord? item = db.PassiveDosimetryRecords.FirstOrDefault(m => m.ID == viewModel.ID);
                    item.DateIssued = viewModel.DateIssued;
                    item.DateReturned = viewModel.DateReturned;
                    item.IssueNumber = viewModel.IssueNumber;
                    item.IssuePeriod = viewModel.IssuePeriod;
                    item.IsLegal = viewModel.IsLegal;
                    item.IrrInvestigation = viewModel.IrrInvestigation;
                    item.UserId = viewModel.UserId;
                    item.HeadTldAssignment = viewModel.HeadTldAssignment;
                    item.RightArmTldAssignment = viewModel.RightArmTldAssignment;
                    item.LeftArmTldAssignment = viewModel.LeftArmTldAssignment;
                    item.RightLegTldAssignment = viewModel.RightLegTldAssignment;
                    item.LeftLegTldAssignment = viewModel.LeftLegTldAssignment;
                }

                db.SaveChanges();
            });
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<PassiveDosimetryRecordIndexRowViewModel>>> GetFilteredPassiveDosimetryRecords(PagingRequest<PassiveDosimetryRecord, PassiveDosimetryRecordIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // Each record on the requested page is paired with its user, and the query
                // subscribes to both types before it runs with the request's cancellation token.
                return await this.BuildDbQuery(dbContext => dbContext
                .PassiveDosimetryRecords
                .Include(x => x.User)
                .Page(request).Select(m => new PassiveDosimetryRecordIndexRowViewModel()
                {
                    PassiveDosimetryRecord = m,
                    User = m.User,
                })).Subscribe<PassiveDosimetryRecord>().Subscribe<User>().Execute(cancellationToken).ConfigureAwait(false);
            });
        }

        [HttpPost]
        public ApiResponse GetNextIssueNumber(PassiveDosimetryRecord viewModel)
        {
            return (ApiResponse)ApiResponseBuilder.Create(() =>
            {
                // The query is deferred, so it runs once for Any and again for Max.
                var usersPassiveRecordsForCurrentPeriod = db.PassiveDosimetryRecords.Where(r => r.UserId == viewModel.UserId && r.IssuePeriod == viewModel.IssuePeriod).Select(r => r.IssueNumber);
                // Any guards Max, which throws on an empty sequence. Existing numbers 1 and 2 give
                // 2 and a result of 3, while no records give 0 and a result of 1.
                var nextIssueNumber = usersPassiveRecordsForCurrentPeriod.Any() ? usersPassiveRecordsForCurrentPeriod.Max() : 0;
                return nextIssueNumber = nextIssueNumber + 1;
            });
        }
    }
}
