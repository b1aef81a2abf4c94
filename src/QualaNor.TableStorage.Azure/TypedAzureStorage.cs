namespace QualaNor.TableStorage.Azure
{
    using Sylenix.CS.Universal.Concurrency;
    using Sylenix.Linq;
    using Sylenix.Serialization;
    using Microsoft.AspNetCore.WebUtilities;
    using QualaNor.TableStorage.Azure.Internal;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides a simple interface for querying and inserting into Azure Table Storage service.
    /// </summary>
    /// <remarks>
    /// Documentation: https://msdn.microsoft.com/en-us/library/azure/dd179355.aspx.
    /// </remarks>
    public class TypedAzureStorage<T> : ITableStorage where T : class, IStorageEntity, new()
    {
        #region Fields and constants

        private const int BATCH_SIZE = 100;
        private const string DEFAULT_ENDPOINT_SUFFIX = "core.windows.net";

        private static ThreadSafeDictionary<string, bool> tableExists = new ThreadSafeDictionary<string, bool>();

        private readonly Uri rootUri;
        private readonly string accountName;
        private readonly string accountKey;
        private readonly HttpClient client;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedAzureStorage{T}"/> class.
        /// </summary>
        /// <param name="httpClient">An HTTP client that the storage can used to perform REST API requests.</param>
        /// <param name="connectionString">The connection string configuration containing client credentials.</param>
        public TypedAzureStorage(HttpClient httpClient, TableStorageConnectionString connectionString)
        {
            var cnx = connectionString.AsSettings();

            this.accountKey = cnx["AccountKey"];
            this.accountName = cnx["AccountName"];

            // EndpointSuffix is optional and falls back to DEFAULT_ENDPOINT_SUFFIX. The other keys
            // read here are indexed directly.
            var endpointSuffix = cnx.ContainsKey("EndpointSuffix") ? cnx["EndpointSuffix"] : DEFAULT_ENDPOINT_SUFFIX;
            var protocol = cnx["DefaultEndpointsProtocol"];

            var baseUriString = $"{protocol}://{this.accountName}.table.{endpointSuffix}";

            this.rootUri = new Uri(baseUriString, UriKind.Absolute);

            this.client = httpClient;
        }

        #endregion

        #region ITableStorage

        /// <summary>
        /// Gets the top measurements ordered descending from a channel and creation date.
        /// </summary>
        /// <param name="handlerInfo">The providerInfo.</param>
        /// <param name="sensorId">The gateway deviceId.</param>
        /// <param name="take">The amount of records to take</param>
        /// <returns>A number measurements.</returns>
        /// <remarks>https://msdn.microsoft.com/en-us/library/azure/dd179421.aspx</remarks>
        public async Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            // Only one request is sent and no continuation token is followed. A page holds at most
            // 1000 entities, so a larger take could not be met and is rejected. Zero and negative
            // values are passed through unchanged.
            if (take > 1000)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(take),
                    $"Taking more than the top 1000 items is not currently supported.");
            }

            var result = await Task.Run(async () =>
            {
                var entities = Enumerable.Empty<IStorageEntity>();

                var tableName = this.GetTableName(handlerInfo, sensorId);

                // A missing table gives an empty result, and the table is not created by this
                // read.
                if (await this.Exists(tableName, false))
                {
                    // No filter is applied, so $top returns the first entities in the table's key
                    // order.
                    var requestUri = new Uri
                        (this.rootUri, $"{tableName}?$top={take}");

                    // A new request is built for each attempt, because a sent HttpRequestMessage
                    // cannot be sent again and the signature is created per request.
                    Func<HttpRequestMessage> requestBuilder = () =>
                    {
                        var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                        request.AddHeaders();
                        request.Sign(this.accountName, this.accountKey);
                        return request;
                    };

                    using (var response = await this.client.SendWithRetriesAsync(requestBuilder))
                    {
                        using (var responseStream = await response.Content.ReadAsStreamAsync())
                        {
                            entities = await AzureJsonHelper<T>.Read(responseStream);
                        }
                    }
                }

                return entities;
            });

            return result;
        }

        /// <summary>
        /// Inserts a measurement packet into the storage.
        /// </summary>
        /// <param name="measurementPacket">The measurement packet to insert.</param>
        /// <returns>The task object representing the asynchronous operation.</returns>
        /// <exception cref="WebException">An exception thrown for WebExceptionStatus StatusCodes.Conflict when an attempt to insert an existing record is made.</exception>
        public async Task Insert(MeasurementPacket measurementPacket)
        {
            await Task.Run(async () =>
            {
                var tableName = this.GetTableName(
                    measurementPacket.HandlerInfo,
                    measurementPacket.SensorID);

                // Inserting creates the table when it is missing.
                if (await this.Exists(tableName, true))
                {
                    // A single measurement goes to its own PUT. Any other count goes through the
                    // batch path. An empty array reaches the batch path, produces no groups and
                    // sends nothing, although the table has already been created.
                    if (measurementPacket.Measurements.Length == 1)
                    {
                        await this.InsertSingle(measurementPacket.Measurements.First(), tableName);
                    }
                    else
                    {
                        await this.InsertBatch(measurementPacket.Measurements, tableName);
                    }
                }
            });
        }

        /// <summary>
        /// Selects a number of items from the storage.
        /// </summary>
        /// <param name="handlerInfo">The handler info.</param>
        /// <param name="sensorId">The sensor identifier.</param>
        /// <param name="from">A timestamp to define the start of the range.</param>
        /// <param name="to">A timestamp to define the end of the range</param>
        /// <param name="includeStartKey">A value indicating whether to include measurements at the start key.</param>
        /// <param name="includeStopKey">A value indicating whether to include measurements at the stop key.</param>
        /// <param name="take">Limits the amount of items yielded.</param>
        /// <returns>
        /// An enumerable collection of the measurements.
        /// </returns>
        public async Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
        {
            var result = await Task.Run(async () =>
            {
                var entities = new List<IStorageEntity>();

                var tableName = this.GetTableName(
                    handlerInfo,
                    sensorId);

                if (await this.Exists(tableName, false))
                {
                    var fromPk = AzureStorage.DateTimeToPartitionKey(from.ToUniversalTime());
                    var fromRk = AzureStorage.DateTimeToRowKey(from.ToUniversalTime());
                    // The start bound uses "le" and the stop bound uses "ge", so a record matches
                    // when its key is at or below the start key and at or above the stop key. The
                    // exclusive flags narrow these to "lt" and "gt". The same comparison is
                    // applied to PartitionKey and to RowKey separately.
                    var startCmp = includeStartKey ? "le" : "lt";
                    string filter;

                    if (to.HasValue)
                    {
                        var toPk = AzureStorage.DateTimeToPartitionKey(to.Value.ToUniversalTime());
                        var toRk = AzureStorage.DateTimeToRowKey(to.Value.ToUniversalTime());
                        var stopCmp = includeStopKey ? "ge" : "gt";

                        filter = $"((PartitionKey {startCmp} '{fromPk}') and (PartitionKey {stopCmp} '{toPk}')) and ((RowKey {startCmp} '{fromRk}') and (RowKey {stopCmp} '{toRk}'))";
                    }
                    else
                    {
                        // Without a stop time, only the start bound is applied, so every record on
                        // the far side of the start key matches.
                        filter = $"(PartitionKey {startCmp} '{fromPk}') and (RowKey {startCmp} '{fromRk}')";
                    }

                    // The service may split the results into pages and returns a continuation
                    // token while more remain. The loop keeps requesting until no token is
                    // returned.
                    ContinuationToken continuationToken = null;

                    do
                    {
                        Uri requestUri;

                        if (continuationToken == null)
                        {
                            requestUri = new Uri(this.rootUri, $"{tableName}?$filter={filter}");
                        }
                        else
                        {
                            requestUri = new Uri(this.rootUri, $"{tableName}?$filter={filter}&{continuationToken.GetQuery()}");
                        }

                        Func<HttpRequestMessage> builder = () =>
                        {
                            var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                            request.AddHeaders();
                            request.Sign(this.accountName, this.accountKey);

                            return request;
                        };

                        using (var response = await this.client.SendWithRetriesAsync(builder))
                        {
                            using (var responseStream = await response.Content.ReadAsStreamAsync())
                            {
                                var res = await AzureJsonHelper<T>.Read(responseStream);

                                // Each page is reversed and inserted at the front. The final list
                                // is therefore the exact reverse of the order the service returned
                                // across all pages.
                                entities.InsertRange(0, res.AsEnumerable().Reverse());
                            }

                            continuationToken = response.GetContinuationToken();
                        }
                    }
                    while (continuationToken != null);

                    // The service returns the newest records first, so every page is read and
                    // take keeps the oldest ones, from the start key on, as the other storages do.
                    if (take.HasValue)
                    {
                        entities = entities.Take(take.Value).ToList();
                    }
                }

                return entities;
            });

            return result;
        }

        /// <summary>
        /// Counts the records in a number of items storage.
        /// </summary>
        /// <param name="handlerInfo">The handler info.</param>
        /// <param name="sensorId">The sensor identifier.</param>
        /// <param name="from">A timestamp to define the start of the range.</param>
        /// <param name="to">A timestamp to define the end of the range</param>
        /// <param name="includeStartKey">A value indicating whether to include measurements at the start key.</param>
        /// <param name="includeStopKey">A value indicating whether to include measurements at the stop key.</param>
        /// <returns>The number of records in the range.</returns>
        public async Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            var result = await Task.Run(async () =>
            {
                var count = 0;

                var tableName = this.GetTableName(handlerInfo, sensorId);

                if (await this.Exists(tableName, false))
                {
                    var fromPk = AzureStorage.DateTimeToPartitionKey(from.ToUniversalTime());
                    var fromRk = AzureStorage.DateTimeToRowKey(from.ToUniversalTime());
                    var startCmp = includeStartKey ? "le" : "lt";
                    string filter;

                    if (to.HasValue)
                    {
                        var toPk = AzureStorage.DateTimeToPartitionKey(to.Value.ToUniversalTime());
                        var toRk = AzureStorage.DateTimeToRowKey(to.Value.ToUniversalTime());
                        var stopCmp = includeStopKey ? "ge" : "gt";

                        // This builds the same filter as Select, so Count and Select treat the
                        // range bounds in the same way.
                        filter = $"((PartitionKey {startCmp} '{fromPk}') and (PartitionKey {stopCmp} '{toPk}')) and ((RowKey {startCmp} '{fromRk}') and (RowKey {stopCmp} '{toRk}'))";
                    }
                    else
                    {
                        filter = $"(PartitionKey {startCmp} '{fromPk}') and (RowKey {startCmp} '{fromRk}')";
                    }

                    ContinuationToken continuationToken = null;

                    do
                    {
                        Uri requestUri;

                        if (continuationToken == null)
                        {
                            // Only the key columns are requested, because each record just needs
                            // to be counted and the payload stays small.
                            requestUri = new Uri(this.rootUri, $"{tableName}?$filter={filter}&$select=PartitionKey,RowKey");
                        }
                        else
                        {
                            requestUri = new Uri(this.rootUri, $"{tableName}?$filter={filter}&$select=PartitionKey,RowKey&{continuationToken.GetQuery()}");
                        }

                        Func<HttpRequestMessage> builder = () =>
                        {
                            var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                            request.AddHeaders();
                            request.Sign(this.accountName, this.accountKey);

                            return request;
                        };

                        using (var response = await this.client.SendWithRetriesAsync(builder))
                        {
                            using (var responseStream = await response.Content.ReadAsStreamAsync())
                            {
                                var r = await AzureJsonHelper<KeyOnlyEntity>.Read(responseStream);

                                // Counts from all pages are summed into one total.
                                count += r.Count;
                            }

                            continuationToken = response.GetContinuationToken();
                        }
                    }
                    while (continuationToken != null);
                }

                return count;
            });

            return result;
        }

        /// <summary>
        /// Deletes the specified measurements from the storage.
        /// </summary>
        /// <param name="providerresult">The providerresult.</param>
        public Task Delete(MeasurementPacket providerresult)
        {
            // Deleting a single packet is not supported by this storage and always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes the a number of items from storage.
        /// </summary>
        /// <param name="handlerInfo">The providerInfo.</param>
        /// <param name="sensorId">The sensorId identifier.</param>
        /// <param name="from">The start timestamp of the range delete.</param>
        /// <param name="to">The end timestamp of the range to delete.</param>
        /// <param name="includeStartKey">A value indicating whether to include measurements at the start key.</param>
        /// <param name="includeStopKey">A value indicating whether to include measurements at the stop key.</param>
        public Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            // Deleting a range is not supported by this storage and always throws.
            throw new NotSupportedException();
        }

        #endregion

        #region Internals

        /// <summary>
        /// Inserts a single record into the table storage.
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        /// <param name="tableName">Name of the table.</param>
        private async Task InsertSingle(IStorageEntity measurement, string tableName)
        {
            var pk = AzureStorage.DateTimeToPartitionKey(measurement.Timestamp);
            var rk = AzureStorage.DateTimeToRowKey(measurement.Timestamp);

            // The entity is addressed by its keys, so a PUT to this address writes the entity at
            // that key pair.
            var requestUri = new Uri(this.rootUri, $"{tableName}(PartitionKey='{pk}',RowKey='{rk}')");

            var properties = AzureJsonHelper<T>.Write((T)measurement);

            Func<HttpRequestMessage> builder = () =>
            {
                var request = new HttpRequestMessage(HttpMethod.Put, requestUri);
                request.Content = new JsonContent(properties);
                request.AddHeaders();
                request.Sign(this.accountName, this.accountKey);

                return request;
            };

            using (var response = await this.client.SendWithRetriesAsync(builder))
            {
                var result = await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Inserts multiple records into the table storage.
        /// </summary>
        /// <param name="measurements">The measurements.</param>
        /// <param name="tableName">Name of the table.</param>
        private async Task InsertBatch(IStorageEntity[] measurements, string tableName)
        {
            // Sacrifice a little red wine: https://github.com/azure/azure-storage-net/issues/475
            var groups = Enumerable.DistinctBy(measurements, m => m.Timestamp.Ticks)
                .GroupBy(m => AzureStorage.DateTimeToPartitionKey(m.Timestamp));

            // https://docs.microsoft.com/en-us/rest/api/storageservices/performing-entity-group-transactions

            foreach (var group in groups)
            {
                // Each group is split into chunks of BATCH_SIZE (100), which is the service limit
                // for operations in one entity group transaction. For example, 250 measurements in
                // one partition are sent as batches of 100, 100 and 50.
                for (var i = 0; i < group.Count(); i += BATCH_SIZE)
                {
                    var batch = group
                        .Skip(i)
                        .Take(BATCH_SIZE);

                    var batchUri = new Uri(this.rootUri, "$batch");

                    var inserts = batch
                        .Select(m => new
                        {
                            PartitionKey = group.Key,
                            RowKey = AzureStorage.DateTimeToRowKey(m.Timestamp),
                            Properties = AzureJsonHelper<T>.Write((T)m)
                        })
                        .ToArray();

                    // The builder runs once per attempt, so each retry gets new multipart
                    // boundaries and a new signature.
                    Func<HttpRequestMessage> requestBuilder = () =>
                    {
                        var request = new HttpRequestMessage(HttpMethod.Post, batchUri);

                        var batchContent = new MultipartContent("mixed", $"batch_{Guid.NewGuid()}");
                        var insertContent = new MultipartContent("mixed", $"changeset_{Guid.NewGuid()}");
                        batchContent.Add(insertContent);

                        foreach (var insert in inserts)
                        {
                            var insertUri = new Uri(this.rootUri, $"{tableName}(PartitionKey='{insert.PartitionKey}',RowKey='{insert.RowKey}')");
                            var insertRequest = new AzureBatchContent(insert.Properties, insertUri);
                            insertContent.Add(insertRequest);
                        }

                        request.Content = batchContent;
                        request.AddHeaders();
                        request.Sign(this.accountName, this.accountKey);

                        // This reads the multipart body once, inside the builder, so the content
                        // is serialized before the request is returned.
                        request.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                        return request;
                    };

                    // The batch response wraps a changeset inside the outer multipart body. The
                    // boundary is taken from the first Content-Type parameter, and every inner
                    // part must start with a 204 status line. Any other part throws, which carries
                    // the service's own error text for that batch.
                    Func<HttpResponseMessage, Task<bool>> successfulStatusCodeValidator = async (response) =>
                    {
                        var responseStream = await response.Content.ReadAsStreamAsync();

                        var boundaryString = response.Content.Headers.ContentType.Parameters.First().Value.Split('=').Last();

                        var batchResponseParser = new MultipartReader(boundaryString, responseStream);

                        var changeSetSection = await batchResponseParser.ReadNextSectionAsync();

                        var changeSetBoundary = changeSetSection.ContentType.Split('=').Last();

                        var changeSetResponseParser = new MultipartReader(changeSetBoundary, changeSetSection.Body);

                        var result = await changeSetResponseParser.ReadNextSectionAsync();

                        while (result != null)
                        {
                            var text = await result.ReadAsStringAsync();

                            if (!text.StartsWith("HTTP/1.1 204 No Content"))
                            {
                                throw new HttpRequestException($"Batch failed with response: {text}");
                            }

                            result = await changeSetResponseParser.ReadNextSectionAsync();
                        }

                        return true;
                    };

                    using (var response = await this.client.SendWithRetriesAsync(requestBuilder, successfulStatusCodeValidator))
                    { }
                }
            }
        }

        /// <summary>
        /// Builds the name of the table.
        /// </summary>
        /// <param name="handlerInfo">The handler info.</param>
        /// <param name="sensorId">The sensor identifier.</param>
        /// <returns>
        /// A table name.
        /// </returns>
        /// <remarks>
        /// Azure table names must match the following regexp: once "^[A-Za-z0-9]{3,63}$"
        /// </remarks>
        private string GetTableName(HandlerInfo handlerInfo, Guid sensorId)
        {
            // Hyphens and underscores are removed and the result is lowercased to fit the
            // alphanumeric table-name rule. An empty sensor id adds nothing, so the table name is
            // the handler name alone. For example, the handler name "Ab_C" with an empty id gives
            // "abc".
            return string.Join(
                    string.Empty,
                    new[] { handlerInfo.Name, sensorId != Guid.Empty ? sensorId.ToString() : string.Empty })
                .Replace("-", "")
                .Replace("_", "")
                .ToLowerInvariant();
        }

        /// <summary>
        /// Checks the existence of a table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="createIfNotExists">A value indicating whether to create the table if it doesn't exists.</param>
        /// <returns>
        ///   <c>True</c> if the table exists otherwise <c>False</c>.
        /// </returns>
        private async Task<bool> Exists(string tableName, bool createIfNotExists = false)
        {
#pragma warning disable S1854 // Unused assignments should be removed
            // The cache holds both outcomes, so a table cached as missing is looked up again on
            // every call, while one cached as present is never checked against the service again.
            // The dictionary is static, so it is shared by every instance with the same T, but not
            // across different T.
            if (!tableExists[tableName])
            {
#pragma warning restore S1854 // Unused assignments should be removed
                if (createIfNotExists)
                {
                    var requestUri = new Uri(this.rootUri, "Tables()");

                    var properties = new Dictionary<string, dynamic>()
                    {
                        { "TableName", tableName },
                    };

                    Func<HttpRequestMessage> requestBuilder = () =>
                    {
                        var request = new HttpRequestMessage(HttpMethod.Post, requestUri);
                        request.Content = new JsonContent(properties);
                        request.AddHeaders();
                        request.Sign(this.accountName, this.accountKey);

                        return request;
                    };

                    // A Conflict response counts as success because it means the table already
                    // exists, which is the outcome wanted here.
                    using (var response = await this.client.SendWithRetriesAsync(requestBuilder, r => Task.FromResult(r.IsSuccessStatusCode || r.StatusCode == HttpStatusCode.Conflict)))
                    {
                        var _ = response.StatusCode;
                    }

                    // The table is marked as present after any accepted response, including
                    // Conflict.
                    tableExists[tableName] = true;
                }
                else
                {
                    var requestUri = new Uri(this.rootUri, $"Tables('{tableName}')");

                    Func<HttpRequestMessage> requestBuilder = () =>
                    {
                        var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                        request.AddHeaders();
                        request.Sign(this.accountName, this.accountKey);

                        return request;
                    };

                    // NotFound is accepted rather than retried, so a missing table comes back as
                    // false instead of failing the call.
                    using (var response = await this.client.SendWithRetriesAsync(requestBuilder, r => Task.FromResult(r.IsSuccessStatusCode || r.StatusCode == HttpStatusCode.NotFound)))
                    {
                        if (response.StatusCode == HttpStatusCode.NotFound)
                        {
                            tableExists[tableName] = false;
                        }
                        else
                        {
                            tableExists[tableName] = true;
                        }
                    }
                }
            }

            return tableExists[tableName];
        }

        #endregion
    }
}
