/*
 * Posts a RadResponderDataSetRequest as camel-cased JSON to a caller-given URL with a bearer
 * token, and returns the parsed outcome together with both raw JSON strings. A success body is
 * read in one of two shapes, chosen by whether the request is a Set. Either shape is flattened
 * into one RadResponderResponse. A non-success status gives Successful = false, with the error
 * message taken from the body only when the body parses as JSON.
 */
using System;
using System.Net.Http;
using QualaNor.Core.Classes;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Net;
using Sylenix.Logging;
using QualaNor.Core.DbModels;
using System.Collections.Generic;
using QualaNor.Core.Classes.Models.RadResponder;

namespace QualaNor.Core.Senders.RadResponder
{
    public class RadResponderSender : IRadResponderSender
    {
        private static ILogger log => LogHelper.GetLogger<RadResponderSender>();

        public async Task<RadResponderDataSetResponse> SendDataSet(RadResponderDataSetRequest radResponderRequest, TokenResponse accessToken, string url)
        {
            var result = new RadResponderDataSetResponse();

            // A new client is made for each call and disposed when the method returns. The bearer
            // header is set on it, so it applies to this one request.
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken.AccessToken);

            // The camel-case resolver applies only to the outgoing request; for example, a
            // property RecordId is written as "recordId". Responses below are read with default
            // settings.
            var settings = new JsonSerializerSettings()
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };

            var content = JsonConvert.SerializeObject(radResponderRequest, settings);
            // The exact JSON sent is stored on the result so the caller can record it next to the
            // reply.
            result.RequestJson = content;

            using var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(content, Encoding.UTF8, "application/json")
            };

            // ResponseHeadersRead returns once the headers arrive. The body is then read in full
            // as a string on the next line, whatever the status.
            using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            result.ResponseJson = responseContent;

            if (response.IsSuccessStatusCode)
            {
                // The request's runtime type picks the reply shape. A Set returns an array, and
                // any other request returns a single FieldSurveyResponse.
                if (radResponderRequest is Set)
                {
                    var deserialised = JsonConvert.DeserializeObject<SetResponseArray>(responseContent);
                    var setResults = new List<RadResponderResult>();
                    // Only element 0 of the array is used. Its survey results come first in the
                    // merged list, followed by its sample results.
                    setResults.AddRange(deserialised[0].FieldSurveyResults);
                    setResults.AddRange(deserialised[0].FieldSampleResults);

                    result.Response = new RadResponderResponse
                    {
                        Successful = deserialised[0].Successful,
                        ErrorMessage = deserialised[0].ErrorMessage,
                        RecordId = deserialised[0].RecordId,
                        Results = setResults
                    };
                }
                else
                {
                    var deserialized = JsonConvert.DeserializeObject<FieldSurveyResponse>(responseContent);
                    result.Response = new RadResponderResponse
                    {
                        Successful = deserialized.Successful,
                        ErrorMessage = deserialized.ErrorMessage,
                        RecordId = deserialized.RecordId,
                        Results = deserialized.Results
                    };
                }
            }
            else
            {
                // This stays null when the body is not JSON, which leaves ErrorMessage null.
                RadResponderFailureResponse failureResponse = null;
                try
                {
                    failureResponse = JsonConvert.DeserializeObject<RadResponderFailureResponse>(responseContent);
                }
                catch (JsonException)
                {
                    // The body is not JSON; no error message is taken from it.
                }
                // On failure only Successful and ErrorMessage are set; RecordId and Results keep
                // their defaults.
                result.Response = new RadResponderResponse()
                {
                    Successful = false,
                    ErrorMessage = failureResponse?.Message
                };
            }

            return result;
        }
    }
}
