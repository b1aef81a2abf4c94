using QualaNor.Core.DbModels;
using System;
using Sylenix.CS.Attributes;
using System.Collections.Generic;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Modules.IssueReturn.RcaAccess;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Password travels beside the user rather than on it, so saving a user and setting its
    /// password arrive in one request.
    /// </summary>
    [JSViewModel]
    public class UserSaveRequest
    {
        public User User { get; set; }
        public string Password { get; set; }
    }

    [JSViewModel]
    public class SavePasswordRequest
    {
        public string Password { get; set; }

        public Guid UserId { get; set; }
    }

    /// <summary>
    /// The PIN is a string, so leading zeros are kept.
    /// </summary>
    [JSViewModel]
    public class SavePinNumberRequest
    {
        public string Pin { get; set; }

        public Guid UserId { get; set; }
    }

    /// <summary>
    /// One row of the user index, carrying annual and monthly dose totals and RCA access next to
    /// the user.
    /// </summary>
    [JSViewModel]
    public class UserIndexRowViewModel
    {
        public User User { get; set; }
        public DosePeriodSummary AnnualDose { get; set; }
        public DosePeriodSummary MonthlyDose { get; set; }
        public Company Company { get; set; }
        public Department Department { get; set; }
        public bool IsBlocking { get; set; }
        public RcaAccessResult RcaAccess { get; set; }
    }

    /// <summary>
    /// Holds a limit for year, quarter, month and day, and accrued totals for day, month, quarter,
    /// year and five years; there is no five-year limit among them.
    /// </summary>
    [JSViewModel]
    public class UserOverviewViewModel : IDosePeriods
    {
        public User User { get; set; }
        public Customer Customer { get; set; }
        public Facility Facility { get; set; }
        public DoseLimit YearDoseLimit { get; set; }
        public DoseLimit QuarterDoseLimit { get; set; }
        public DoseLimit MonthDoseLimit { get; set; }
        public DoseLimit DayDoseLimit { get; set; }
        public Company Company { get; set; }
        public Department Department { get; set; }
        public ICollection<DbEntityTag> Tags { get; set; }
        public OccupationalCategory OccupationalCategory { get; set; }
        public UserMedical LatestMedical { get; set; }
        public RcaAccessResult RcaAccess { get; set; }
        public DosePeriodSummary DailyAccruedDose { get; set; }
        public DosePeriodSummary MonthlyAccruedDose { get; set; }
        public DosePeriodSummary QuarterAccruedDose { get; set; }
        public DosePeriodSummary AnnualAccruedDose { get; set; }
        public DosePeriodSummary FiveYearAccruedDose { get; set; }
        public DoseMargin DoseInHand { get; set; }
    }

    /// <summary>
    /// Medical, qualifications and passbook record are sent together with the worker in one save
    /// request.
    /// </summary>
    [JSViewModel]
    public class WorkerSaveRequest
    {
        public User User { get; set; }
        public UserMedical UserMedical { get; set; }
        public ICollection<UserQualification> UserQualifications { get; set; }
        public PassbookRecord PassbookRecord { get; set; }
    }
}
