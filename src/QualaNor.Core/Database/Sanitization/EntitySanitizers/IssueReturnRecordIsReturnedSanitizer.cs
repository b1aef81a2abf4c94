/*
 * Sets IsReturned from DateReturned on every added, modified or deleted issue/return record, so
 * the flag is true exactly when a return date is present, whatever value the caller set.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using System.Linq;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers
{
   public class IssueReturnRecordIsReturnedSanitizer : IEntitySanitizer
   {
      public void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
      {
         var issueReturnRecords = dbContext.ChangeTracker.Entries<IssueReturnRecord>().Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity);
         foreach (var issueReturnRecord in issueReturnRecords)
         {
            issueReturnRecord.IsReturned = issueReturnRecord.DateReturned.HasValue;
         }
      }
   }
}
