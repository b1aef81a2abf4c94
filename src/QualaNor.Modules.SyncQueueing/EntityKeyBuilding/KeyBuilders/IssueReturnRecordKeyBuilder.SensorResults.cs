using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
	public partial class IssueReturnRecordKeyBuilder
	{
		/// <summary>
		/// Reads the record's issue and return results (null where the record has none or the
		/// result is not found), without tracking them.
		/// </summary>
		private static SensorResultPair GetSensorResults(CoreDbContext dbContext, Guid? issueResultId, Guid? returnResultId)
		{
			return new SensorResultPair
			{
				IssueResult = issueResultId.HasValue
					? dbContext.SensorResults.AsNoTracking().FirstOrDefault(m => m.ID == issueResultId.Value)
					: null,
				ReturnResult = returnResultId.HasValue
					? dbContext.SensorResults.AsNoTracking().FirstOrDefault(m => m.ID == returnResultId.Value)
					: null
			};
		}
	}
}
