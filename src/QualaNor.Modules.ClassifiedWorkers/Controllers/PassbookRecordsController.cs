/*
 * Serves HTTP endpoints that list, create, validate, send out and receive passbook records, each
 * wrapped by ApiResponseBuilder. Save, SendOut and Receive all go through SaveItem, which rejects
 * a record while another record for the same user has no sender, then inserts the record or copies
 * its fields onto the stored one. Receive puts SaveItem and the optional dose adjustment in one
 * ExecuteTransaction call, so the adjustment is written only after the record is saved. For
 * callers who are not system admins, the receiver or sender id is overwritten with the caller's
 * own id.
 */
using System.Linq.Expressions;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.ClassifiedWorkers.Models.Filters;
using QualaNor.Modules.ClassifiedWorkers.Resources;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers;

public class PassbookRecordsController(CoreDbContext dbContext, IAuthContext authcontext)
	: Select2OptionsApiController<PassbookRecord, PassbookRecordIndexFilter>(dbContext)
{
	/// <summary>
	/// Read by Validate, SendOut and Receive to decide whose id stamps the record.
	/// </summary>
	private readonly IAuthContext authcontext = authcontext;
	protected override DbSet<PassbookRecord> DbSet => this.db.PassbookRecords;

	/// <summary>
	/// Labels each option with the record's creation date as text.
	/// </summary>
	protected override Select2Option GetOption(PassbookRecord item) => new Select2Option
	{
		id = item.ID,
		text = item.DateCreated.ToString(),
	};

	/// <summary>
	///     Creates or updates a *PassbookRecord*.
	/// </summary>
	/// <param name="viewModel">The *PassbookRecord*.</param>
	[HttpPost]
	public ApiResponse Save(PassbookRecord viewModel) => ApiResponseBuilder.Create(() =>
	{
		SaveItem(viewModel);
	});

	/// <summary>
	/// Loads the related users before paging, then projects each page row into a view model that
	/// holds the record and its three users.
	/// </summary>
	[HttpPost]
	public Task<ApiResponse<PagingResponse<PassbookRecordIndexRowViewModel>>> GetFilteredPassbookRecords(
		PagingRequest<PassbookRecord, PassbookRecordIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder
			.Create(async () => await this.BuildDbQuery(dbContext => dbContext
					.PassbookRecords
					.Include(m => m.User)
					.Include(m => m.ReceivedBy)
					.Include(m => m.SentOutBy)
					.Page(request)
					.Select(m => new PassbookRecordIndexRowViewModel
					{
						PassbookRecord = m,
						User = m.User,
						SentOutBy = m.SentOutBy,
						ReceivedBy = m.ReceivedBy,
					}))
				.Subscribe<PassbookRecord>()
				.Subscribe<User>()
				.Execute(cancellationToken)
				.ConfigureAwait(false));

	[HttpPost]
	public ApiResponse Validate(PassbookRecord viewModel) => ApiResponseBuilder.Create(()
		=> this.db.ExecuteNonCommitTransaction(() =>
		{
			// Fresh keys for the record and its nested user, so Add treats both as new rows.
			viewModel.ID = Guid.NewGuid();
			viewModel.User.ID = Guid.NewGuid();

			if (!authcontext.IsSystemAdmin)
			{
				viewModel.ReceivedById = authcontext.Id;
			}

			this.db.PassbookRecords.Add(viewModel);

			db.SaveChanges();
		}));

	[HttpPost]
	public ApiResponse<double> GetCalculatedHp10DoseOut(Guid passbookRecordId) => ApiResponseBuilder.Create(() =>
	{
		var passbookRecord = this.db.PassbookRecords.FirstOrDefault(m => m.ID == passbookRecordId);

		// Dose out is only computed for records not yet sent out.
		if (passbookRecord.SentOutTime.HasValue)
		{
			throw new InvalidOperationException(LocalizedText.PassbookRecordsController_SentOutCheck_ExceptionMessage);
		}
		
		// Sums the Hp10 dose of the user's results returned after this record was received, e.g.
		// returns of 0.2 and 0.3 after ReceivedTime give 0.5, while one returned before it is left
		// out.
		var summedDoseOut = this
			.db
			.IssueReturnRecords
			.Where(m => m.ReturnResult != null
				&& m.UserId == passbookRecord.UserId
				&& m.DateReturned.HasValue
				&& m.DateReturned > passbookRecord.ReceivedTime)
			.Select(m => m.ReturnResult.Hp10Dose)
			.Sum();

		return summedDoseOut;
	});

	[HttpPost]
	public ApiResponse SendOut(PassbookRecord viewModel) => ApiResponseBuilder.Create(() =>
	{
		if (!authcontext.IsSystemAdmin)
		{
			viewModel.SentOutById = authcontext.Id;
		}

		SaveItem(viewModel);
	});

	[HttpPost]
	public ApiResponse Receive(PassbookRecord viewModel) => ApiResponseBuilder.Create(() =>
	{
		this.db.ExecuteTransaction(() =>
		{
			if (!authcontext.IsSystemAdmin)
			{
				viewModel.ReceivedById = authcontext.Id;
			}
			
			SaveItem(viewModel);

			if (viewModel.Hp10DoseIn.HasValue)
			{
				CreateDoseAdjustment(viewModel);
			}
		});
	});

	/// <summary>
	/// Records the incoming dose as a DoseAdjustment issue/return entry that runs from the user's
	/// latest send-out to this record's ReceivedTime.
	/// </summary>
	private void CreateDoseAdjustment(PassbookRecord viewModel)
	{
		// Receive already checks this, so this only guards other callers.
		if (!viewModel.Hp10DoseIn.HasValue)
		{
			throw new InvalidOperationException(LocalizedText.PassbookRecordsController_Exception_MissingHp10Dose);
		}

		var passbookRecord = this
			.db
			.PassbookRecords
			.Where(m => m.UserId == viewModel.UserId && m.SentOutTime.HasValue)
			.OrderByDescending(m => m.SentOutTime)
			.FirstOrDefault();

		var fromDate = DateTimeOffset.UtcNow;
		// With no sent-out record, the span starts at midnight UTC on 1 January of the current
		// year.
		var origin = passbookRecord?.SentOutTime ?? new DateTimeOffset(fromDate.Year, 1, 1, 0, 0, 0, TimeSpan.Zero);

		var issueReturnRecord = new IssueReturnRecord
		{
			UserId = viewModel.UserId,
			DateIssued = origin,
			DateReturned = viewModel.ReceivedTime,
			ReturnResult = new DoseAdjustmentResult
			{
				Hp10Dose = viewModel.Hp10DoseIn.Value,
			},
			Reason = string.Format(LocalizedText.PassbookRecordsController_DoseAdjustment_Reason, viewModel.BookNo),
			Type = IssueReturnRecordType.DoseAdjustment,
		};

		this.db.IssueReturnRecords.Add(issueReturnRecord);

		this.db.SaveChanges();
	}

	private void SaveItem(PassbookRecord viewModel)
	{
		// Another record for this user with no sender counts as in progress; leaving out this
		// record's own ID lets updates to the open record pass.
		var records = this
			.db
			.PassbookRecords
			.Where(m => m.UserId == viewModel.UserId && m.SentOutBy == null && m.ID != viewModel.ID);

		if (records.Any())
		{
			throw new InvalidOperationException(
				string.Format(
					LocalizedText.PassbookRecordsController_Exception_RecordAlreadyInProgress,
					[]));
		}

		// An empty ID marks a new record, which gets its key here.
		if (viewModel.ID == Guid.Empty)
		{
			viewModel.ID = Guid.NewGuid();
			this.db.PassbookRecords.Add(viewModel);
		}
		else
		{
			// First throws when the ID is unknown; only the listed fields are copied, so the other
			// stored values stay as they were.
			var passbookRecord = this.db.PassbookRecords.First(m => m.ID == viewModel.ID);
			passbookRecord.BookNo = viewModel.BookNo;
			passbookRecord.UserId = viewModel.UserId;
			passbookRecord.ReceivedTime = viewModel.ReceivedTime;
			passbookRecord.SentOutTime = viewModel.SentOutTime;
			passbookRecord.SentOutById = viewModel.SentOutById;
			passbookRecord.ReceivedById = viewModel.ReceivedById;
			passbookRecord.Hp10DoseIn = viewModel.Hp10DoseIn;
			passbookRecord.Hp10DoseOut = viewModel.Hp10DoseOut;
			passbookRecord.Type = viewModel.Type;
		}

		this.db.SaveChanges();
	}
}
