/*
 * Copies the table service's continuation headers from a response into a ContinuationToken. The
 * result is null when none of NextTableName, NextPartitionKey or NextRowKey is present. Otherwise
 * only the headers that appear are copied, each taking its first value, and the other properties
 * keep the token's defaults.
 */
using Newtonsoft.Json;
using QualaNor.TableStorage.Azure.Internal;
using System.Linq;

namespace System.Net.Http
{
    public static class HttpResponseMessageExtensions
    {
        internal static ContinuationToken GetContinuationToken(this HttpResponseMessage response)
        {
            ContinuationToken token = null;

            if (response.Headers.Contains("x-ms-continuation-NextTableName") ||
                response.Headers.Contains("x-ms-continuation-NextPartitionKey") ||
                response.Headers.Contains("x-ms-continuation-NextRowKey"))
            {
                token = new ContinuationToken();

                if (response.Headers.Contains("x-ms-continuation-NextTableName"))
                {
                    token.NextTableName = response.Headers.GetValues("x-ms-continuation-NextTableName").FirstOrDefault();
                }

                if (response.Headers.Contains("x-ms-continuation-NextPartitionKey"))
                {
                    token.NextPartitionKey = response.Headers.GetValues("x-ms-continuation-NextPartitionKey").FirstOrDefault();
                }

                if (response.Headers.Contains("x-ms-continuation-NextRowKey"))
                {
                    token.NextRowKey = response.Headers.GetValues("x-ms-continuation-NextRowKey").FirstOrDefault();
                }
            }

            return token;
        }
    }
}
