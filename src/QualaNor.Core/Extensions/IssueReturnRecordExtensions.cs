/*
 * Formats an issue/return record's ID and its four nullable foreign keys as "name: value" pairs
 * for logging, writing "null" for any key without a value.
 */
using Sylenix.Linq;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Extensions
{
    public static class IssueReturnRecordExtensions
    {
        public static string ToDebugString(this IssueReturnRecord record)
        {
            string[] fields = [
                $"id: {record.ID}",
                $"assetId: {record.AssetId?.ToString() ?? "null"}",
                $"userId: {record.UserId?.ToString() ?? "null"}",
                $"activityId: {record.ActivityId?.ToString() ?? "null"}",
                $"zoneId: {record.ZoneId?.ToString() ?? "null"}"
            ];

            return fields.StringJoin(", ");
        }
    }
}
