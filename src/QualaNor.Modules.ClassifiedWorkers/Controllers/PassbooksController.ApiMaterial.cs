/*
 * Defines the row shape for a passbook record listing: the record plus three related users (the
 * record's user, the sender and the receiver). Each is nullable, so a row can lack any of them.
 */
using Sylenix.CS.Attributes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.ClassifiedWorkers.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Sylenix;
using Sylenix.Observable.EntityFramework;
using Sylenix.Mvc;
using global::QualaNor.Core.Controllers.Abstractions;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers;

[JSViewModel]
public class PassbookRecordIndexRowViewModel
{
    public PassbookRecord? PassbookRecord { get; set; }

    public User? User { get; set; }
    public User? SentOutBy { get; set; }
    public User? ReceivedBy { get; set; }
}
