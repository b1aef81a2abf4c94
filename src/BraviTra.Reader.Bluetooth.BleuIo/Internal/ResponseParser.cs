/*
 * Turns one text line from the device into a CommandResponse. Lines without a balanced brace block
 * become completed, successful responses carrying the raw text. JSON-like lines are flattened by a
 * regex into a string dictionary whose first entry gives the response type and command index, and
 * success is then decided from the type and error fields.
 */
using BraviTra.Reader.Bluetooth.BleuIo.Constants;
using System.Linq;
using System.Text.RegularExpressions;
using ResponseType = Sylenix.IO.Bluetooth.BleuIo.Internal.ResponseType;
using BleuIoEvent = Sylenix.IO.Bluetooth.BleuIo.Constants.BleuIoEvent;

namespace BraviTra.Reader.Bluetooth.BleuIo.Internal;

static class ResponseParser
{
    /// <summary>
    /// Matches a key with optional quotes. Its value is either the text inside braces up to the
    /// first closing brace (group 2) or an unbraced value ending at a quote, brace or comma (group
    /// 3).
    /// </summary>
    private static readonly Regex PARSE_EXPRESSION = new Regex("[\"]?(\\w+)[\"]?:(?({){([^}]+)|\"?([^\"{,]+))");

    /// <summary>
    /// Any exception from ParseResponse yields false and a null response. Examples are a
    /// non-numeric first value, duplicate keys, or an event line without an evt key.
    /// </summary>
    public static bool TryParseResponse(string response, out CommandResponse commandResponse)
    {
        try
        {
            commandResponse = ParseResponse(response);
            return true;
        }
        catch
        {
            commandResponse = null;
            return false;
        }
    }

    public static CommandResponse ParseResponse(string response)
    {
        CommandResponse result;
        if (!JsonExtractor.TryExtractValidJson(response, out var jsonString))
        {
            // These four exact strings are marked as acknowledgements; any other plain line
            // becomes a Command response.
            if (response == "ATE0" || response == "ECHO OFF" || response == "ATV1" || response == "VERBOSE ON")
            {
                result = new CommandResponse {
                    Success = true,
                    Completed = true,
                    ResponseData = response,
                    ResponseType = ResponseType.Acknowledgement
                };
            }
            else
            {
                result = new CommandResponse {
                    ResponseData = response,
                    Completed = true,
                    Success = true,
                    ResponseType = ResponseType.Command
                };
            }
        }
        else
        {
            var responseData = jsonString;
            // Example: {"C":1,"cmd":"AT"} is trimmed to "C":1,"cmd":"AT", which matches to C=1 and
            // cmd=AT, giving a Command with index 1.
            var inputString = jsonString.Replace("{{", "{").Replace("}}", "}").Trim('}', '{');
            var values = PARSE_EXPRESSION
                .Matches(inputString)
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);

            var responseTypeKey = values.Keys.First();
            var commandIndex = int.Parse(values.Values.First());
            var eventId = BleuIoEvent.NoEvent;
            var responseType = CommandResponse.GetResponseType(responseTypeKey);
            
            // An unknown key must be numeric, and it becomes the event ID cast to BleuIoEvent. Any
            // line with an evt key replaces ResponseData with the evt body rewrapped in braces.
            if (responseType == ResponseType.Event || values.ContainsKey("evt"))
            {
                if (responseType == ResponseType.Event)
                {
                    eventId = (BleuIoEvent)int.Parse(responseTypeKey);
                }

                var responseDataString = values["evt"];
                if (responseDataString != null)
                {
                    responseData = "{" + responseDataString + "}";
                }
            }

            var errorMessage = values.TryGetValue("errMsg", out var eMsg) ? eMsg : null;
            // A missing or unparsable err value counts as Success.
            var responseCode = values.TryGetValue("err", out var errorCode)
                               && System.Enum.TryParse(errorCode, out BleuIoErrorCode code)
                ? code 
                : BleuIoErrorCode.Success;
            result = new CommandResponse {
                ResponseType = responseType,
                CommandIndex = commandIndex,
                EventId = eventId,
                Properties = values,
                ResponseData = responseData,
                IsJsonResponse = true,
                ErrorMessage = errorMessage,
                ResponseCode = responseCode
            };
            
            // Only acknowledgements can fail. An acknowledgement with an error code still succeeds
            // if it reports GenericFailure with "already done", or the AlreadyDone or
            // OperationAlreadyInProgress codes. Every other response type succeeds whatever its
            // code.
            if (result.ResponseType == ResponseType.Acknowledgement
                && result.ResponseCode != BleuIoErrorCode.Success)
            {
                if (result.ResponseCode == BleuIoErrorCode.GenericFailure && result.ErrorMessage == "already done")
                {
                    result.Success = true;
                }
                else if (result.ResponseCode == BleuIoErrorCode.AlreadyDone || result.ResponseCode == BleuIoErrorCode.OperationAlreadyInProgress)
                {
                    result.Success = true;
                }
                else
                {
                    result.Success = false;
                }
            }
            else
            {
                result.Success = true;
            }
        }

        return result;
    }
}
