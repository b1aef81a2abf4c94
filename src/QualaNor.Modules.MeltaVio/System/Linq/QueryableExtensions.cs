/*
 * Adds query helpers for move records to the System.Linq namespace, so they are available wherever
 * LINQ is imported. They stay as composable queries until the caller enumerates them.
 */
namespace System.Linq
{
    using System.Linq.Expressions;
    using QualaNor.Core.DbModels;

    public static class QueryableExtensions
    {
        /// <summary>
        /// Returns the first Issue-type record with the given batch number, or null if there is
        /// none.
        /// </summary>
        public static BatchMoveRecord GetSourceBatchMoveRecord(
            this IQueryable<BatchMoveRecord> source,
            string batchNo)
        {
            return source.FirstOrDefault(m => m.MoveType == MoveType.Issue && m.BatchNo == batchNo);
        }

        /// <summary>
        /// An issue record counts as returned only if some Return record matches both its asset and
        /// its batch number. Because returnRecords is itself a query, the check becomes part of the
        /// same query instead of a separate round trip.
        /// </summary>
        public static IQueryable<InstrumentMoveRecord> GetIssuedNotReturned(
            this IQueryable<InstrumentMoveRecord> source)
        {
            var issueRecords = source.Where(m => m.BatchMoveRecord.MoveType == MoveType.Issue);
            var returnRecords = source.Where(m => m.BatchMoveRecord.MoveType == MoveType.Return);

            return issueRecords.Where(issueRecord => !returnRecords.Any(returnRecord => returnRecord.AssetId == issueRecord.AssetId && returnRecord.BatchMoveRecord.BatchNo == issueRecord.BatchMoveRecord.BatchNo));
        }
    }
}
