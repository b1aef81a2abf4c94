/*
 * Excludes records whose issue result serial number differs from the asset's, while keeping any
 * record that lacks an asset or an issue result.
 */
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.IssueReturn.Extensions
{
    public static class IssueReturnRecordCollectionExtensions
    {
        public static IQueryable<IssueReturnRecord> IgnoreMismatchingSerialNos(this IQueryable<IssueReturnRecord> query) => query.Where(m => m.Asset == null || m.IssueResult == null || m.IssueResult.SerialNo == m.Asset.SerialNo);
    }
}
