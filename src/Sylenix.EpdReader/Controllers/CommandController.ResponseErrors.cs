/*
 * Turns a received session into its command list or throws a DosemeterException. It checks first
 * for a Mk2 error session and then for an ErrorResponse among the commands. Anything else, a null
 * session included, counts as a parse error.
 */
using Sylenix.ElectronicDosemeter;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.EpdReader.SessionLayer.Models;

namespace Sylenix.EpdReader.Controllers
{
    internal partial class CommandController
    {
        /// <summary>
        /// Returns the commands of a reply, or throws the device's error as a DosemeterException:
        /// a Mk2 error session, or a TruDose error response, whose id (1 to 12) is the error code.
        /// </summary>
        private static CommandSessionData HandleResponseErrors(Session receivedSession)
        {
            switch (receivedSession?.Data)
            {
                case Mk2ErrorSessionData mk2Error:
                    throw new DosemeterException(mk2Error.ErrorCode.AsDosemeterExceptionMessage(),
                        receivedSession.Control?.ControlMessageId.ToString(), $"Mk2 error code {mk2Error.ErrorCode}.");

                case CommandSessionData commandSessionData:
                    // Only the first error in the list is reported; any later ones are ignored.
                    var error = commandSessionData.CommandList.FirstOrDefault(m => m.Data is ErrorResponse);
                    if (error is not null)
                    {
                        var requestCommandId = ((ErrorResponse)error.Data).RequestCommandId;
                        // The TruDose id is cast straight to the message number, so an error
                        // response with id 5 throws message 5; a missing id gives 0.
                        throw new DosemeterException((DosemeterExceptionMessage)(ushort)error.CommandId.CommandId.GetValueOrDefault(),
                            requestCommandId.ToString(), $"Error {error.CommandId} in response to {requestCommandId}.");
                    }

                    // Reached only when no command carries an ErrorResponse.
                    return commandSessionData;

                default:
                    throw new DosemeterException(DosemeterExceptionMessage.ParseError,
                        receivedSession?.Control?.ControlMessageId.ToString(), "The response carried no commands.");
            }
        }
    }
}
