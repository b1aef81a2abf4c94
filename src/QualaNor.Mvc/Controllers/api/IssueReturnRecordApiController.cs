/*
 * Exports the issue/return records that match a posted filter as indented JSON, and reports API
 * version compatibility. Both download actions share GetRecords, which builds one filtered query
 * with related data loaded, and GetDownloadData, which flattens each record into display fields.
 * The dose export also asks table storage for each sensor's measurements between its issue and
 * return times. The version check is the only action here open to anonymous callers.
 */
using System.Linq.Expressions;
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Modules.IssueReturn.Models.Filters;
using QualaNor.Mvc.Controllers.api.Abstractions;
using QualaNor.TableStorage;

namespace QualaNor.Mvc.Controllers.api;

[Route("api/IssueReturnRecords/[action]")]
[Authorize]
public class IssueReturnRecordApiController : ApiController
{
    /// <summary>
    /// Null members are dropped from the output, so an entry without measurements has no
    /// Measurements key and a record with no zone has no Zone key.
    /// </summary>
    private static readonly JsonSerializerSettings JSON_SETTINGS = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, NullValueHandling = NullValueHandling.Ignore };
    private readonly ITableStorage tableStorage;

    public IssueReturnRecordApiController(CoreDbContext db, ITableStorage tableStorage) : base(db)
	{
        this.tableStorage = tableStorage;
    }

    [HttpPost]
    public IActionResult DownloadIssueReturnJson([FromBody] IssueReturnIndexFilter filter)
    {
        // GetDownloadData is an ordinary C# method, so EF Core runs this final projection in
        // memory as the rows are read.
        List<IssueReturnRecordDownloadData> result = GetRecords(filter)
            .Select(m => GetDownloadData(m))
            .ToList();

        string json = JsonConvert.SerializeObject(result.ToList(), Formatting.Indented, JSON_SETTINGS);

        // The JSON is returned as raw content so that the Newtonsoft settings above shape the
        // output instead of the framework's own formatter.
        ContentResult content = new ContentResult
        {
            Content = json,
            ContentType = "application/json"
        };

        return content;
    }

    [HttpPost]
    public async Task<IActionResult> DownloadDoseJson([FromBody] IssueReturnIndexFilter filter)
    {
        // Only records with both dates and an asset are exported, because measurements are looked
        // up per asset over the issued-to-returned window. Records not yet returned are left out
        // here.
        IQueryable<IssueReturnRecord>? issueReturnRecords = GetRecords(filter)
            .Where(m => m.DateIssued.HasValue && m.DateReturned.HasValue && m.AssetId.HasValue);

        List<IssueReturnDoseData> download = new List<IssueReturnDoseData>();

        // Records stream from the query, and each storage lookup is awaited before the next record
        // is read, so sensors are fetched one after another.
        foreach (IssueReturnRecord? issueReturnRecord in issueReturnRecords)
        {
            if (issueReturnRecord.DateReturned == null)
                throw new InvalidOperationException($"Unable to produce dose data for {issueReturnRecord.Asset.FullName} because it hasn't been returned.");

            IssueReturnDoseData doseData = new IssueReturnDoseData
            {
                IssueReturnRecord = GetDownloadData(issueReturnRecord),
            };

            // Only Sensor assets have stored measurements. For any other asset, Measurements stays
            // null and is omitted from the JSON.
            if (issueReturnRecord.Asset is Sensor sensor)
            {
                // The .Value reads rely on the Where above. Both bounds are converted to UTC; for
                // example, an issue at 09:00+02:00 becomes 07:00 UTC.
                IEnumerable<IStorageEntity>? measurementsQueryable = await tableStorage.Select(sensor,
                    issueReturnRecord.DateIssued.Value.UtcDateTime,
                    issueReturnRecord.DateReturned.Value.UtcDateTime);

                doseData.Measurements = measurementsQueryable.ToList();
            }

            download.Add(doseData);
        }

        string json = JsonConvert.SerializeObject(download, Formatting.Indented, JSON_SETTINGS);

        ContentResult content = new ContentResult
        {
            Content = json,
            ContentType = "application/json"
        };

        return content;
    }

    [HttpPost]
    [AllowAnonymous]
    public override ApiResponse CheckApiVersion(ApiVersionInfo apiVersionInfo)
    {
        ApiResponse result = new ApiResponse();

        try
        {
            result.Data = serverVersion.ToString();
            // Only the client's major version matters. For example, 14.0 and 14.7 pass, while 13.x
            // and 15.x fail. The server version is returned in Data either way.
            if (apiVersionInfo.ApiVersion.Major == 14)
            {
                result.Successful = true;
            }
            else
            {
                result.Successful = false;
                result.Message = $"API v{apiVersionInfo.ApiVersion} is not supported by QualaNor v{serverVersion}.";
            }
        }
        catch (Exception ex)
        {
            // An exception, such as a null ApiVersion reaching .Major, is handed to the response,
            // and the response is still returned instead of the exception propagating.
            result.OnException(ex);
        }

        return result;
    }

    // HELPER

    private static IssueReturnRecordDownloadData GetDownloadData(IssueReturnRecord record)
    {
        // Related entities may be absent, so each is read with ?. and its field becomes null.
        // AssetType is dereferenced directly, so it has to be loaded whenever Asset is, which
        // GetRecords does.
        IssueReturnRecordDownloadData data = new IssueReturnRecordDownloadData
        {
            DateIssued = record.DateIssued,
            DateReturned = record.DateReturned,
            SensorType = record.Asset?.AssetType.DisplayName,
            Sensor = record.Asset?.SerialNo,
            User = record.User?.GetFullName(),
            UserNumber = record.User?.UserNumber,
            Activity = record.Activity?.Name,
            ActivityCode = record.Activity?.ActivityCode,
            Zone = record.Zone?.Name,
            Type = record.Type,
            IsTransfer = record.IsTransfer,
            ReturnResult = record.ReturnResult
        };
        return data;
    }

    /// <summary>
    /// Builds a query without running it, so callers can add conditions and projections before
    /// execution. Matching records arrive with asset, asset type, user with department, activity,
    /// zone and return result loaded.
    /// </summary>
    private IQueryable<IssueReturnRecord> GetRecords(IssueReturnIndexFilter filter)
    {
        IQueryable<IssueReturnRecord> records = db.IssueReturnRecords
            .Include(m => m.Asset)
            .Include(m => m.Asset.AssetType)
            .Include(m => m.User)
            .ThenInclude(m => m.Department)
            .Include(m => m.Activity)
            .Include(m => m.Zone)
            .Include(m => m.ReturnResult)
            .Where(filter.GetExpression());

        return records;
    }
}
