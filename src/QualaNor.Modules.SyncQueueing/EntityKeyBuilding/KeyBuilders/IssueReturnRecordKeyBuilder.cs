/*
 * Derives the sync key for an issue/return record from its linked sensor results. GenerateKey
 * first loads the issue and return results by their ids through GetSensorResults, then the private
 * overload picks the inputs. An EPD issue result wins; an EPD return result comes next; otherwise
 * the record's own ID is used. For example, an issue result with IssueCount 4 and a return result
 * with IssueCount 5 on the same serial number both hash the values (5, serial).
 */
using System;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd.Abstractions;


namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
	public partial class IssueReturnRecordKeyBuilder : SyncEntryKeyBuilder<IssueReturnRecord>
	{
		/// <summary>
		/// Holder for the two loaded results; either may be null when a result is absent or not
		/// found.
		/// </summary>
		private class SensorResultPair
		{
			public SensorResult? IssueResult { get; set; }
			public SensorResult? ReturnResult { get; set; }
		}

		public override byte[] GenerateKey(CoreDbContext dbContext, IssueReturnRecord entity)
		{
			var sensorResults = GetSensorResults(dbContext, entity.IssueResultId, entity.ReturnResultId);
			var hash = GenerateKey(sensorResults, entity.ID);
			return hash;
		}

		private byte[] GenerateKey(SensorResultPair sensorResults, Guid entityId)
		{
			byte[] hash;
			var issue = sensorResults.IssueResult;
			var @return = sensorResults.ReturnResult;

			// A null result fails this pattern test, so a record lacking an issue result falls
			// through to the return branch.
			if (issue is BaseEpdResult epdIssue)
			{
				// The issue count is raised by one so that the issue result's inputs match those
				// of the later return result for the same device.
				hash = Sha256Convert(epdIssue.IssueCount + 1, epdIssue.SerialNo);
			}
			else if (@return is BaseEpdResult epdReturn)
			{
				hash = Sha256Convert(epdReturn.IssueCount, epdReturn.SerialNo);
			}
			else
			{
                hash = Sha256Convert(entityId);
			}

			return hash;
		}
    }
}
