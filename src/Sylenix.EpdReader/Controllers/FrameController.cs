/*
 * Sends one framed request at a time over a shared two-way stream and waits for the frame that
 * answers it. WriteAsync holds an async lock for the whole exchange. It encodes the request with
 * the current FrameType, writes it under a 500 ms write timeout linked to the caller's token,
 * pauses 90 ms, then calls WaitForResponse. WaitForResponse reads frames until one pairs with the
 * request's control message id; Data replies are then checked by CheckIsValidResponse. FrameType
 * is shared state set by SetDiscoveryMode, and a request tagged with any other frame type gets
 * null without being written.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Sylenix.EpdReader.Framing;
using System.IO;
using Sylenix.EpdReader.SessionLayer.Models;
using Sylenix.EpdReader.CommandLayer;
using System.Linq;
using Sylenix.EpdReader.SessionLayer;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Sylenix.Linq;
using System.Threading.Tasks;
using System.Threading;
using Sylenix.CS.Universal.Classes.Async;
using CommandId = Sylenix.EpdReader.CommandLayer.TruDose.CommandId;
using Mk2CommandId = Sylenix.EpdReader.CommandLayer.Mk2.CommandId;

namespace Sylenix.EpdReader.Controllers
{
    internal class FrameController : IDisposable
    {
        private readonly Stream stream;

        [SuppressMessage("Style", "IDE0052:Remove unread private members", Justification = "This could change it's uses in the future so best to keep them here")]
        private static ILogger log => LogHelper.GetLogger<FrameController>();

        /// <summary>
        /// Held from the write through the end of the response wait, so frames read from the stream
        /// are matched only against the request that was just written.
        /// </summary>
        private readonly AsyncLock sequentialWriteLock;
        /// <summary>
        /// Limits only the write; the response wait uses the separate optional timeout passed to
        /// WriteAsync.
        /// </summary>
        private readonly TimeSpan STREAM_WRITE_TIMEOUT = TimeSpan.FromMilliseconds(500);

        public FrameController(Stream twoWayCommsStream)
        {
            sequentialWriteLock = new AsyncLock();
            this.stream = twoWayCommsStream ?? throw new ArgumentNullException(nameof(twoWayCommsStream));
        }

        /// <summary>
        /// Releases nothing, and the stream passed to the constructor is left open.
        /// </summary>
        public void Dispose()
        {
        }


        /// <summary>
        /// Used to encode outgoing frames. It is also read through a lambda on every UnFrameAsync
        /// call, so changing it during a wait changes how later frames are decoded.
        /// </summary>
        public FrameType FrameType { get; private set; }

        public void SetDiscoveryMode(bool isDiscovery = true)
        {
            // Calling this with no argument selects TruDose framing for discovery; false selects
            // Mk2.
            var frameType = isDiscovery ? FrameType.TruDose : FrameType.Mk2;
            FrameType = frameType;
        }

        /// <summary>
        /// Returns null on a frame type mismatch, a response timeout, caller cancellation while
        /// waiting, a decode failure, or a Data reply that fails validation. Write errors and
        /// cancellation during the write or the 90 ms pause are thrown to the caller.
        /// </summary>
        public async Task<FrameData> WriteAsync(FrameData requestFrame, FrameType frameType, CancellationToken token, TimeSpan? timeout = null)
        {

            FrameData responseSessionFrame = null;

            using (await this.sequentialWriteLock.LockAsync(token).ConfigureAwait(continueOnCapturedContext: false))
            {
                // The frameType argument must equal the controller's current FrameType.
                if(frameType != FrameType)
                {
                    log.Warn(m => m("The framecontroller's FrameType {0} is incorrect for this message {1}.", FrameType, frameType));
                    return responseSessionFrame;
                }

                var requestFrameData = requestFrame.ToByteArray(FrameType);
                log.Debug(m =>
                {

                    // Session.Data is cast to CommandSessionData only for Data messages, so the
                    // log call does not cast other payloads.
                    if (requestFrame.Session.Control.ControlMessageId == ControlMessageId.StartImmediate)
                    {
                        m("Broadcasting {0}", requestFrame.Session.Control.ControlMessageId);
                    } 
                    else if (requestFrame.Session.Control.ControlMessageId == ControlMessageId.Data)
                    {
                        m("Sending command {0} to EPD/{1}", (CommandSessionData)requestFrame.Session.Data, requestFrame.Address.Address);
                    } else
                    {
                        m("Sending {0} to EPD/{1}", requestFrame.Session.Control.ControlMessageId, requestFrame.Address.Address);
                    }
                });
                using var writeTimeoutCts = new CancellationTokenSource(STREAM_WRITE_TIMEOUT);
                // Either the caller's token or the 500 ms write timer cancels the write.
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, writeTimeoutCts.Token);
                try
                {
                    await this.stream.WriteFrameBytesAsync(requestFrameData, linkedCts.Token).ConfigureAwait(continueOnCapturedContext: false);
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    log.Error(m => m("Error whilst writing to the output stream.", e));
                    throw;
                }
                catch (OperationCanceledException) when (writeTimeoutCts.IsCancellationRequested)
                {
                    log.Debug(m => m("Writing to the output stream timed out after {0}.", this.STREAM_WRITE_TIMEOUT.ToFriendlyString()));
                    throw;
                }
                catch (OperationCanceledException)
                {
                    log.Debug(m => m("Writing to the output stream was cancelled."));
                    throw;
                }
                // Only the caller's token can cancel this pause, and that cancellation leaves
                // WriteAsync uncaught.
                await Task.Delay(90, token).ConfigureAwait(false);
                responseSessionFrame = await WaitForResponse(requestFrame, token, timeout).ConfigureAwait(continueOnCapturedContext: false);

            }

            return responseSessionFrame;
        }

        private async Task<FrameData> WaitForResponse(FrameData frameData, CancellationToken token, TimeSpan? timeout)
        {
            FrameData responseSessionFrame = null;
            // With no timeout, this source is never cancelled, so only a pairing frame or the
            // caller's token ends the wait.
            using var timeoutCts = timeout.HasValue ? new CancellationTokenSource(timeout.Value) : new CancellationTokenSource();
            using var responseTimeout = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token);
            {
                try
                {
                    var foundCorrectFrameType = false;
                    // If the token is cancelled between reads without an exception, the loop exits
                    // and null is returned.
                    while (!foundCorrectFrameType && !responseTimeout.Token.IsCancellationRequested)
                    {
                        var response = await this.stream.UnFrameAsync(responseTimeout.Token, () => FrameType).ConfigureAwait(false);
                        // A null result from UnFrameAsync is skipped and the stream is read again.
                        if(response is null)
                        {
                            continue;
                        }
                        // A frame pairs with the request if its id matches the request's id, or if
                        // it is Mk2Discovery after StartImmediate, Error after Data or
                        // StartImmediate, or StartImmediate after Connect.
                        if (response.Session.Control.ControlMessageId == frameData.Session.Control.ControlMessageId ||
                            (response.Session.Control.ControlMessageId == ControlMessageId.Mk2Discovery && frameData.Session.Control.ControlMessageId == ControlMessageId.StartImmediate) ||
                            (response.Session.Control.ControlMessageId == ControlMessageId.Error && frameData.Session.Control.ControlMessageId == ControlMessageId.Data) ||
                            (response.Session.Control.ControlMessageId == ControlMessageId.Error && frameData.Session.Control.ControlMessageId == ControlMessageId.StartImmediate) ||
                            (response.Session.Control.ControlMessageId == ControlMessageId.StartImmediate && frameData.Session.Control.ControlMessageId == ControlMessageId.Connect))
                        {
                            // Set even when a Data reply fails validation, so the wait ends with
                            // null instead of reading further frames.
                            foundCorrectFrameType = true;
                            // By the pairing rules, a Data reply can only pair with a Data
                            // request, so both payloads can be cast here.
                            if (response.Session.Control.ControlMessageId == ControlMessageId.Data)
                            {
                                var requestCommands = (CommandSessionData)frameData.Session.Data;
                                var responseCommands = (CommandSessionData)response.Session.Data;
                                if(CheckIsValidResponse(requestCommands, responseCommands))
                                {
                                    log.Trace(m => m("Got response for command {0}: {1}", requestCommands, responseCommands));
                                    responseSessionFrame = response;
                                }
                                else
                                {
                                    log.Debug(m => m("Got incorrect response for command {0}: {1}", requestCommands, responseCommands));
                                    responseSessionFrame = null;
                                }
                            }
                            else
                            {
                                responseSessionFrame = response;
                            }
                        }
                        else if (frameData.Session.Control.ControlMessageId == ControlMessageId.Data)
                        {
                            log.Warn(m => m("Unsolicited response from EPD {0}. Expecting {1}, got {2}. Ignored.", frameData.Address.Address, frameData.Session.Control.ControlMessageId, response.Session.Control.ControlMessageId));
                        }
                    }
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    log.Debug(m => m("Waiting for a response was cancelled."));
                }
                catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
                {
                    log.Debug(m => m("Waiting for a response timed out after {0}.", timeout?.ToFriendlyString()));
                }
                catch (InvalidOperationException ioe)
                {
                    // Logs the message of the first InvalidDataException found among the inner
                    // exceptions, or the outer exception's message if there is none.
                    var ioe2 = ioe.GetInnerExceptionTree().OfType<InvalidDataException>().Any(out Exception ide) ? ide : ioe;
                    log.Warn(m => m("Unable to deserialize frame. Probably a CRC error, or unexpected data type. {0}", ioe2.Message));
                }
            }

            // The failure is logged only when a timeout was given and it is greater than zero; a
            // missing or zero timeout returns null without this log.
            if(responseSessionFrame is null && timeout.HasValue)
            {
                if (timeout.Value.TotalMilliseconds > 0)
                {
                    if (frameData.Session.Control.ControlMessageId == ControlMessageId.Data)
                    {
                        log.Debug(m => m("Failed to get a response from command {0} to EPD/{1} before timeout ({2}ms) expired.", (CommandSessionData)frameData.Session.Data, frameData.Address.Address, timeout?.TotalMilliseconds));
                    } else if(frameData.Session.Control.ControlMessageId == ControlMessageId.StartImmediate)
                    {
                        log.Trace(m => m("Failed to get a response to discovery message {0} before timeout {1}", frameData.Session.Control.ControlMessageId, timeout?.TotalMilliseconds));
                    } else
                    {
                        log.Debug(m => m("Failed to get a response from control message {0} to EPD/{1} before timeout ({2}ms) expired.", frameData.Session.Control.ControlMessageId, frameData.Address.Address, timeout?.TotalMilliseconds));
                    }
                }
            }

            return responseSessionFrame;
        }

        /// <summary>
        /// A reply is valid if any command in it is Mk2 Response_Ok, or any TruDose id lies in the
        /// inclusive range UnknownCmd to IncompleteCommand. Otherwise it must share at least one
        /// command with the request under CommandComparer.Default. For example, request {A, B} with
        /// reply {B} is valid, while reply {C} with no status command is not.
        /// </summary>
        private bool CheckIsValidResponse(CommandSessionData requestCommands, CommandSessionData responseCommands)
        {
            var isResponseValid = false;
            if (responseCommands.CommandList.Any(m => m.CommandId.Mk2CommandId == Mk2CommandId.Response_Ok) ||
                responseCommands.CommandList.Any(m => m.CommandId.CommandId >= CommandId.UnknownCmd && m.CommandId.CommandId <= CommandId.IncompleteCommand))
            {
                isResponseValid = true;

            } else if(responseCommands.CommandList.Intersect(requestCommands.CommandList, CommandComparer.Default).Any())
            {
                isResponseValid = true;
            }

            return isResponseValid;
        }
    }
}
