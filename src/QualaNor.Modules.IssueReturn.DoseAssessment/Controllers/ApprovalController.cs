/*
 * Runs a dose-assessment approval workflow over IssueReturnRecords. GetHomeIndexModel lists
 * records that are issued, returned and have a result but are not yet approved, each paired with
 * its sensor result. Push groups Unapproved records by month of issue and streams each month to an
 * external approval service. It then stores the batch number the service returns and marks those
 * records PendingApproval. Pull asks the service about each pending batch and marks a batch
 * Approved once the service reports it. Serialization goes through CustomDataContractResolver,
 * which renames, drops and defaults properties, and IssueReturnRecordFlattener, which merges a
 * record with its result and asset into one flat object.
 */
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.Controllers;
using QualaNor.Mvc.Controllers;
using QualaNor.Modules.IssueReturn.DoseAssessment.Models;
using QualaNor.SensorTypes.Epd;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.IssueReturn.DoseAssessment.Controllers
{
    /// <summary>
    /// Listing goes through the base ApiController's GetManyWhere on the injected context. Push and
    /// Pull instead open their own CoreDbContext from authcontext.
    /// </summary>
    [Authorize]
    public class DoseAssessmentController : ApiController<CoreDbContext, IssueReturnRecord>
    {
        #region Private Properties
        /// <summary>
        /// Sensor results are fetched by calling this controller's GetOne directly in-process.
        /// </summary>
        private readonly SensorResultsController sensorResultsController;
        private readonly IssueReturnRecordsController issueReturnRecordsController;
        /// <summary>
        /// authcontext builds the database contexts for Push and Pull and supplies UploadedBy for
        /// each header.
        /// </summary>
        private readonly IAuthContext authcontext;
        private readonly ITableStorage tableStorage;
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<DoseAssessmentController>();

        /// <summary>
        /// SITE_ID identifies this site in every header, and the access key goes out as the ApiKey
        /// request header on every Push and Pull call.
        /// </summary>
        private const int SITE_ID = 999;
        private const string SITE_ACCESS_KEY = "<SITE_ACCESS_KEY>";
        /// <summary>
        /// Push posts to this URL as is, and Pull appends "/{batchNo}" to it.
        /// </summary>
        private const string APPROVAL_URL = "http://localhost/ApprovalService/DoseAssessment/Transmit";
        #endregion

        private AsyncLock insertLock = new AsyncLock();

        public DoseAssessmentController(                
            CoreDbContext dbContext,
            ITableStorage tableStorage,
            IAuthContext authcontext,
            SensorResultsController sensorResultsController,
            IssueReturnRecordsController issueReturnRecordsController
            ) : base(dbContext)
        {
            this.authcontext = authcontext;
            this.tableStorage = tableStorage;
            this.sensorResultsController = sensorResultsController;
            this.issueReturnRecordsController = issueReturnRecordsController;
        }

        /// <summary>
        /// Returns key/response pairs: the empty key holds the filtered record page, and each other
        /// key is a SensorResults/GetOne route carrying that record's result.
        /// </summary>
        [HttpPost]
        public ApiResponse GetHomeIndexModel(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // A record is listed only once issued, returned and given a result, and until it
                // is Approved; Unapproved and PendingApproval records both appear.
                var records = GetManyWhere(getter,
                    (m) => m.DateIssued.HasValue
                        && m.DateReturned.HasValue
                        && m.ReturnResultId.HasValue
                        && m.ApprovalStatus != ApprovalStatus.Approved
                );
                // The listing filter already requires ReturnResultId, so this keeps every record.
                // Two records sharing one ReturnResultId would give the same key and make
                // ToDictionary throw.
                var withResults = records.Data.Items.Where(m => m.ReturnResultId.HasValue);
                // Each nested call reuses the caller's ConnectionId.
                var sensorResults = withResults.ToDictionary(m => $"SensorResults/GetOne/{m.ReturnResultId}", m => (ApiResponse)sensorResultsController.GetOne(new ApiObservableGetter()
                {
                    EntityId = m.ReturnResultId.Value,
                    ConnectionId = getter.ConnectionId
                }));
                // Example: records with results 7 and 9 give the keys "", "SensorResults/GetOne/7"
                // and "SensorResults/GetOne/9".
                var responses = new Dictionary<string, ApiResponse>() {
                        { string.Empty, records }
                };
                responses.AddRange(sensorResults);
                return responses.ToArray();
            });
        }

        /// <summary>
        /// Sends each month of Unapproved records to the approval service, one POST per month,
        /// saving status changes after each successful month.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse> Push()
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // Proxies on: the flattener below writes only proxied records with their result and asset.
                using (var dbContext = new CoreDbContext(authcontext) { EnableLazyLoadProxy = true })
                {
                    // Grouping runs in memory after ToList, keyed by the first day of the issue
                    // month. A record issued on the 17th of a month lands in the period starting
                    // on the 1st of that month.
                    var periods = dbContext.IssueReturnRecords
                        .Include(m => m.Asset)
                        .Include(m => m.ReturnResult)
                        .Include(m => m.User)
                        .Include(m => m.Activity)
                        .Where(m => m.DateIssued.HasValue && m.DateReturned.HasValue && m.ReturnResultId.HasValue && m.ApprovalStatus == ApprovalStatus.Unapproved)
                        .ToList()
                        .GroupBy(m => new DateTime(m.DateIssued.Value.Date.Year, m.DateIssued.Value.Date.Month, 1))
                    ;

                    // EpdResult is the results type: its name goes into each header, and the
                    // resolver maps its properties to the service's names.
                    var resultsType = typeof(EpdResult);
                    log.Debug(m => m("Starting transmission process."));
                    foreach (var period in periods)
                    {
                        log.Debug(m => m("Processing period {0} for transmission", period.Key));

                        // VisitCount is the number of records in the month. Period.Key has
                        // unspecified kind, so the DateTimeOffset takes the local time-zone
                        // offset.
                        var header = new DoseApprovalHeader()
                        {
                            SiteId = SITE_ID,
                            Period = new DateTimeOffset(period.Key),
                            ResultsType = resultsType.Name,
                            VisitCount = period.Count(),
                            TransmissionDate = DateTime.UtcNow,
                            UploadedBy = authcontext.Name
                        };

                        log.Debug(m => m("Sending request to {0}", APPROVAL_URL));
                        // The body is written to the request stream as it is sent. It is six JSON
                        // values back to back with no enclosing array: the header, distinct
                        // activities, distinct users, the records, then two empty amendment lists.
                        var push = new PushStreamContent((stream, httpContent, transportContext) =>
                        {
                            var jserializer = new JsonSerializer()
                            {
                                ContractResolver = new CustomDataContractResolver(resultsType)
                            };
                            // The flattener applies only to proxied records, which the
                            // proxy-enabled context produces.
                            jserializer.Converters.Add(new IssueReturnRecordFlattener());
                            // Disposing the writer flushes it and closes the stream, which ends
                            // the request body.
                            using (var writer = new StreamWriter(stream))
                            {
                                jserializer.Serialize(writer, header);
                                jserializer.Serialize(writer, period.Select(m => m.Activity).Where(m => m != null).Distinct());
                                jserializer.Serialize(writer, period.Select(m => m.User).Where(m => m != null).Distinct());
                                // The grouping serializes as a JSON array of its records.
                                jserializer.Serialize(writer, period);
                                jserializer.Serialize(writer, new List<SensorResultAmendment>());
                                jserializer.Serialize(writer, new List<SensorResultAmendment>());
                            }
                        });
                        using (var http = new HttpClient())
                        {
                            http.DefaultRequestHeaders.Add("ApiKey", SITE_ACCESS_KEY);
                            // Each month gets its own three-minute limit. A timeout throws and
                            // ends Push, leaving earlier months already saved as PendingApproval.
                            using (var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(3)))
                            using (var response = await http.PostAsync(APPROVAL_URL, push, timeout.Token).ConfigureAwait(false))
                            {

                                // Throwing here comes before any status change, so this month
                                // stays Unapproved and is sent again on the next Push.
                                if (!response.IsSuccessStatusCode)
                                {
                                    var reason = response.ReasonPhrase;
                                    throw new HttpRequestException(reason);
                                }

                                var res = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                var rres = res;
                                // The response body is read as a single JSON integer, the batch
                                // number.
                                var batchNo = JsonConvert.DeserializeObject<int>(rres);
                                log.Debug(m => m("Successfully transmitted {0} records to {1} for period {2}.", header.VisitCount, APPROVAL_URL, period.Key));
                                log.Debug(m => m("Updating record status to PendingApproval"));
                                // The records move to PendingApproval with the batch number, which
                                // is what Pull selects on; they then no longer match Push's
                                // Unapproved filter and are not sent again.
                                foreach (var item in period)
                                {
                                    item.ApprovalBatchNo = batchNo;
                                    item.ApprovalStatus = ApprovalStatus.PendingApproval;
                                }

                                // Saving after each month means a failure in a later month does
                                // not undo months already accepted by the service.
                                dbContext.SaveChanges();
                                log.Debug("Successfully updated records status to PendingApproval.");
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Checks each pending batch with the approval service and marks its records Approved once
        /// the service reports approval.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse> Pull()
        {
            return ApiResponseBuilder.Create(async () =>
            {
                using (var http = new HttpClient())
                {
                    http.DefaultRequestHeaders.Add("ApiKey", SITE_ACCESS_KEY);
                    using (var dbContext = new CoreDbContext(authcontext))
                    {
                        // Only PendingApproval records with a positive batch number are checked,
                        // one request per batch.
                        var groups = dbContext.IssueReturnRecords
                               .Where(m => m.ApprovalStatus == ApprovalStatus.PendingApproval && m.ApprovalBatchNo > 0)
                               .ToList()
                               .GroupBy(m => m.ApprovalBatchNo);
                        foreach (var group in groups)
                        {
                            // Example: batch 42 is queried at APPROVAL_URL followed by "/42".
                            var url = $"{APPROVAL_URL}/{group.Key}";
                            using (var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(3)))
                            using (var response = await http.GetAsync(url, timeout.Token).ConfigureAwait(false))
                            {

                                // A failed batch throws and stops the loop, so later batches wait
                                // for the next Pull. Batches saved earlier in this call keep their
                                // Approved status.
                                if (!response.IsSuccessStatusCode)
                                {
                                    throw new HttpRequestException(response.ReasonPhrase);
                                }
                                var res = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                var rres = res;
                                // Only IsApproved is read from the response.
                                var result = JsonConvert.DeserializeObject<DoseApprovalResponse>(rres);
                                // Records are marked Approved only when the service reports
                                // approval; otherwise they stay PendingApproval and are checked again on
                                // the next Pull.
                                if (result.IsApproved)
                                {
                                    foreach (var item in group)
                                    {
                                        item.ApprovalStatus = ApprovalStatus.Approved;
                                    }
                                    dbContext.SaveChanges();
                                }
                            }
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Writes an IssueReturnRecord, its ReturnResult and its Asset as one flat JSON object; it is
    /// write-only. CanConvert matches only types other than IssueReturnRecord whose GetEntityType()
    /// is IssueReturnRecord, so plain IssueReturnRecord instances use default serialization.
    /// </summary>
    public class IssueReturnRecordFlattener : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType != typeof(IssueReturnRecord)
                && objectType.GetEntityType() == typeof(IssueReturnRecord);
        }

        public override bool CanRead => false;

        public override bool CanWrite => true;

        /// <summary>
        /// A fresh serializer without this converter is used, so FromObject does not call back into
        /// WriteJson. The resolver's renames, ignores and date defaults still apply.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var jserializer = new JsonSerializer()
            {
                ContractResolver = new CustomDataContractResolver(typeof(EpdResult))
            };
            var jObject = JToken.FromObject((IssueReturnRecord)value, jserializer);
            // Any token that is not an object is written unchanged.
            if (jObject.Type != JTokenType.Object)
            {
                jObject.WriteTo(writer);
            }
            else
            {
                var issueReturnObject = (JObject)jObject;
                writer.WriteStartObject();

                // Record properties are written first, then the result's, then the asset's, all at
                // one level. Names are not de-duplicated, so a name found in more than one part
                // appears more than once in the object.
                WriteJson(writer, issueReturnObject);
                // Push includes both ReturnResult and Asset, so both are loaded when this runs.
                var resultsObject = JObject.FromObject(((IssueReturnRecord)value).ReturnResult, jserializer);
                WriteJson(writer, resultsObject);
                var assetsObject = JObject.FromObject(((IssueReturnRecord)value).Asset, jserializer);
                WriteJson(writer, assetsObject);

                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Hoists nested object properties to the current level and drops the nested object's own
        /// name. Arrays and scalars are written as they are. Example: {"A":1,"B":{"C":2}} writes
        /// A:1 and then C:2.
        /// </summary>
        private void WriteJson(JsonWriter writer, JObject value)
        {
            // Loop through all of the properties in the JObject
            foreach (var p in value.Properties())
            {
                //Check if a property is an object
                if (p.Value is JObject)
                {
                    WriteJson(writer, (JObject)p.Value);
                }
                else
                {
                    p.WriteTo(writer);
                }
            }
        }

        /// <summary>
        /// Reading is never requested, because CanRead is false.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reshapes serialized entities for the approval service: it ignores listed property names,
    /// renames properties per declaring type, and writes null DateTime? values as MINDATE.
    /// </summary>
    public class CustomDataContractResolver : DefaultContractResolver
    {
        #region Constructors
        private Type resultsType;
        public CustomDataContractResolver(Type resultsType)
        {
            this.resultsType = resultsType;
        }
        #endregion

        /// <summary>
        /// Renames are keyed by the property's exact DeclaringType, so a property declared on a
        /// base class is looked up under that base type. Example: User.LastName is written as
        /// "Surname".
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, string>> TypeMappings = new Dictionary<Type, Dictionary<string, string>>()
        {
            {
                typeof(User),
                new Dictionary<string, string>
                {
                    { "UserNumber", "NI" },
                    { "DoB", "dateOfBirth" },
                    { "LastName", "Surname" },
                }
            },
            {
                typeof(IssueReturnRecord),
                new Dictionary<string, string>
                {
                    { "DateIssued", "EntryDateTime" },
                    { "DateReturned", "ExitDateTime" },
                }
            },
            {
                typeof(Activity),
                new Dictionary<string, string>
                {
                    { "StartDate", "JobStartDate" },
                }
            },
            {
                typeof(Sensor),
                new Dictionary<string, string>
                {
                    { "Name", "SensorName" },
                    { "SerialNo", "EpdNumber" },
                }
            },
            {
                typeof(EpdResult),
                new Dictionary<string, string>
                {
                    { "HgCounts", "D1Counts" },
                    { "SgCounts", "D2Counts" },
                    { "FbCounts", "D3Counts" },
                    { "BcCounts", "D4Counts" },
                    { "Hp10PeakTime", "PeakTimeHp10" },
                    { "Hp10PeakRate", "PeakRateHp10" },
                    { "Hp07PeakTime", "PeakTimeHp07" },
                    { "Hp07PeakRate", "PeakRateHp07" }
                }
            }
        };
        /// <summary>
        /// These names are dropped on every type, whatever the declaring type.
        /// </summary>
        private static readonly HashSet<string> IgnoreProperties = new HashSet<string>()
        {
            "ID",
            "DomainId",
            "CustomerId",
            "FacilityId",
            "IsDeleted",
            "DateDeleted",
            "IsEnabled",
            "SensorId",
            "SensorTypeId",
            "ZoneId",
            "DateCreated"
        };

        /// <summary>
        /// Stands in for null nullable dates when writing.
        /// </summary>
        private static readonly DateTime MINDATE = new DateTime(1900, 1, 1);

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // Ignoring is checked first, so an ignored name is never renamed. An ignored property
            // still gets the date provider if it is DateTime?, though it is never written.
            if (IgnoreProperties.Contains(property.PropertyName))
            {
                property.Ignored = true;
            }
            else if (TypeMappings.ContainsKey(property.DeclaringType) && TypeMappings[property.DeclaringType].ContainsKey(property.PropertyName))
            {
                property.PropertyName = TypeMappings[property.DeclaringType][property.PropertyName];
            }
            // Only DateTime? properties are affected; non-nullable DateTime values serialize as
            // usual.
            if (property.PropertyType == typeof(DateTime?))
            {
                property.ValueProvider = new DefaultDateProvider(member, property.PropertyType);
            }
            return property;
        }

        /// <summary>
        /// Wraps reflection-based access so that reads substitute MINDATE for null, while writes
        /// pass values through unchanged.
        /// </summary>
        public class DefaultDateProvider : IValueProvider
        {
            private readonly object _defaultValue;
            private readonly IValueProvider _underlyingValueProvider;

            public DefaultDateProvider(MemberInfo memberInfo, Type underlyingType)
            {
                _underlyingValueProvider = new ReflectionValueProvider(memberInfo);
                _defaultValue = MINDATE;
            }

            public void SetValue(object target, object value)
            {
                _underlyingValueProvider.SetValue(target, value);
            }

            public object GetValue(object target)
            {
                // Example: DateReturned = null is written under "ExitDateTime" with the MINDATE
                // value.
                return _underlyingValueProvider.GetValue(target) ?? _defaultValue;
            }
        }
    }



}
