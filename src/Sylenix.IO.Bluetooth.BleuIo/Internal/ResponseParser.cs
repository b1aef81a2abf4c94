/*
 * Turns one text line from the radio into a CommandResponse. Fixed echo lines and lines without
 * braces become successful, completed responses. A braced section is reduced to key-value pairs,
 * whose first pair gives the response type and command index. TryParseResponse wraps ParseResponse
 * and reports any exception as a failed parse.
 */
using Sylenix.IO.Bluetooth.BleuIo.Constants;

using System.Text.RegularExpressions;

namespace Sylenix.IO.Bluetooth.BleuIo.Internal;

internal static class ResponseParser
{
	/// <summary>
	/// Group 1 is the key, quoted or not. If the value starts with '{', group 2 takes the text up
	/// to the first '}'; otherwise group 3 takes the text up to a quote, brace or comma. Example:
	/// "A":2 gives A and 2.
	/// </summary>
	private static readonly Regex PARSE_EXPRESSION = new("[\"]?(\\w+)[\"]?:(?({){([^}]+)|\"?([^\"{,]+))");

	public static bool TryParseResponse(string response, out CommandResponse? commandResponse)
	{
		try
		{
			commandResponse = ParseResponse(response);
			return true;
		} catch
		{
			commandResponse = null;
			return false;
		}
	}

	public static CommandResponse ParseResponse(string response)
	{
		CommandResponse? parsedResponse;

		var hasJson = JsonExtractor.TryExtractValidJson(response, out var responseJson);

		if(response == "ATE0" || response == "ECHO OFF" || response == "ATV1" || response == "VERBOSE ON")
		{
			parsedResponse = new CommandResponse { ResponseData = response, ResponseType = ResponseType.Acknowledgement, Success = true, Completed = true };
		}
		else if (!hasJson)
		{
			parsedResponse = new CommandResponse { ResponseData = response, ResponseType = ResponseType.Command, Success = true, Completed = true };
		}
		else
		{
			var jsonResponse = responseJson;
			// Doubled braces are collapsed and the outer braces trimmed, so the pattern sees only
			// the key-value list.
			responseJson = responseJson.Replace("{{", "{").Replace("}}", "}").Trim('}', '{');

			var matchCollection = PARSE_EXPRESSION.Matches(responseJson);
			// Create a dictionary of key-value pairs from the matches
			var matchCollectionDictionary = matchCollection.ToDictionary(
				m => m.Groups[1].Value,
				m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);

			var responseType = matchCollectionDictionary.Keys.First();

			// The first value must be an integer, and duplicate keys make ToDictionary throw; both
			// cases end with TryParseResponse returning false.
			var commandIndex = int.Parse(matchCollectionDictionary.Values.First());

			var eventId = BleuIoEvent.NoEvent;
			var responseTypeParsed = CommandResponse.GetResponseType(responseType);
			if (responseTypeParsed == ResponseType.Event || matchCollectionDictionary.ContainsKey("evt"))
			{
				if (responseTypeParsed == ResponseType.Event)
				{
					eventId = (BleuIoEvent)int.Parse(responseType);
				}

				// Lines with a numeric first key must carry an evt key, or the indexer throws.
				// ResponseData then becomes the evt contents rewrapped in braces.
				var eventContents = matchCollectionDictionary["evt"];
				if (eventContents != null)
					jsonResponse = "{" + eventContents + "}";
			}

			var errorMessage = matchCollectionDictionary.TryGetValue("errMsg", out var value) ? value : null;

			var responseCode = matchCollectionDictionary.TryGetValue("err", out var errorCode) && Enum.TryParse(errorCode, out BleuIoErrorCode result) ? result : BleuIoErrorCode.Success;

			parsedResponse = new CommandResponse
			{
				Properties =  matchCollectionDictionary,
				ResponseType = responseTypeParsed,
				CommandIndex = commandIndex,
				EventId = eventId,
				ResponseData = jsonResponse,
				IsJsonResponse = true,
				ErrorMessage = errorMessage,
				ResponseCode = responseCode
			};

			// An acknowledgement fails when it carries a non-success error code. The exceptions
			// are GenericFailure with the message "already done", AlreadyDone and
			// OperationAlreadyInProgress, which all count as success.
			if (parsedResponse is { ResponseType: ResponseType.Acknowledgement, ResponseCode: not BleuIoErrorCode.Success } 
				&& (parsedResponse.ResponseCode is not BleuIoErrorCode.GenericFailure || parsedResponse.ErrorMessage != "already done")
				&& parsedResponse.ResponseCode is not (BleuIoErrorCode.AlreadyDone or BleuIoErrorCode.OperationAlreadyInProgress)
			   )
			{
				parsedResponse.Success = false;
				return parsedResponse;
			}
			
			// JSON responses leave Completed false, so the send callbacks decide completion.
			parsedResponse.Success = true;
		}

		return parsedResponse;
	}
}
