/*
 * Sends Command arrays to a device through a SessionController, either as one frame right away or
 * queued into a batch. In direct mode SendCommand builds a frame, awaits the session reply and
 * returns the data of each reply command. In batch mode SendCommand parks one TaskCompletionSource
 * per command in a shared dictionary and waits. CommitBatch then splits the queue into chunks that
 * fit the per-generation byte limits, transmits every chunk and settles the parked sources from
 * the replies. StartBatch must come before both the batched SendCommand calls and CommitBatch.
 */
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.Serialization;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.EpdReader.SessionLayer.Models;
using Microsoft.Extensions.Logging;
using CommandId = Sylenix.EpdReader.CommandLayer.Mk2.CommandId;

namespace Sylenix.EpdReader.Controllers
{
    internal partial class CommandController : IDisposable
    {
        #region Field's
        /// <summary>
        /// Per-frame byte limits for each device generation; CommitBatch picks the TruDose pair or
        /// the Mk2 pair from epdType.
        /// </summary>
        const int MAX_TRUDOSE_TRANSMIT_BYTES = 245;
        const int MAX_TRUDOSE_RECEIVE_BYTES = 243;
        const int MAX_MKII_TRANSMIT_BYTES = 58;
        const int MAX_MKII_RECEIVE_BYTES = 50;

		readonly SessionController sessionController;
		readonly uint serialNumber;
		readonly EpdGeneration epdType;

		/// <summary>
		/// Commands queued during a batch, each mapped to the source its SendCommand call awaits;
		/// Dictionary.Add throws if a command that compares equal to a queued one is added again.
		/// </summary>
		readonly Dictionary<Command, TaskCompletionSource<CommandData>> batchedCommands;
        readonly AsyncLock batchedCommandsLock;
        #endregion

        static ILogger log => Logging.LogHelper.GetLogger<CommandController>();

        #region Constuctors
        public CommandController(SessionController sessionController, uint serialNumber, EpdGeneration epdType)
        {
            this.sessionController = sessionController;
            this.serialNumber = serialNumber;
            this.epdType = epdType;

            batchedCommands = new Dictionary<Command, TaskCompletionSource<CommandData>>();
            batchedCommandsLock = new AsyncLock();
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// Decides which path SendCommand takes; StartBatch sets it, and the finally block of
        /// CommitBatch clears it.
        /// </summary>
        public bool IsBatchInProgress { get; set; }

        public void StartBatch()
        {
            if (IsBatchInProgress)
            {
                throw new InvalidOperationException("Batch is already in progress. You must call CommitBatch before starting a new batch.");
            }
            else
            {
                log.Debug(m => m("Batch started"));

                IsBatchInProgress = true;
            }
        }

        public async Task CommitBatch(CancellationToken token)
        {
            using (await batchedCommandsLock.LockAsync().ConfigureAwait(false))
            {
                log.Debug(m => m("Committing Batch of {0} commands", batchedCommands.Keys.Count));
                if (!IsBatchInProgress)
                {
                    throw new InvalidOperationException("No batch in progress. You must call StartBatch before calling CommitBatch");
                }

                // For example, a TruDose reader gets 245 transmit and 243 receive bytes per chunk,
                // and any other generation gets 58 and 50.
                var maxTransmitSize = epdType == EpdGeneration.TruDose ? MAX_TRUDOSE_TRANSMIT_BYTES : MAX_MKII_TRANSMIT_BYTES;
                var maxReceivedSize = epdType == EpdGeneration.TruDose ? MAX_TRUDOSE_RECEIVE_BYTES : MAX_MKII_RECEIVE_BYTES;
                var totalTransmit = 0L;
                var totalReceive = 0L;
                var groupId = 0L;
                // The key selector runs once per queued command, in order, when the ToArray below
                // enumerates it, and it updates the running totals. With Mk2 commands of 20, 20
                // and 25 transmit bytes, the totals go 20 and 40 (group 0), then 65 exceeds 58, so
                // they reset to 25 and that command opens group 1. A command that alone exceeds a
                // limit still gets its own group.
                var batchChunks = batchedCommands.GroupBy(item =>
                {
                    var commandTransmitSize = FrameDataSerializer.SizeOf(item.Key);
                    var commandReceiveSize = FrameDataSerializer.EstimatedReceiveSizeOf(item.Key);

                    if ((totalTransmit += commandTransmitSize) <= maxTransmitSize && (totalReceive += commandReceiveSize) <= maxReceivedSize)
                    {
                        return groupId;
                    }
                    else
                    {
                        totalTransmit = commandTransmitSize;
                        totalReceive = commandReceiveSize;

                        return ++groupId;
                    }
                });

                // ToArray starts a RequestTransmit for every chunk before any reply is awaited,
                // and the replies are then awaited in chunk order.
                var outgoingSessions = batchChunks
                    .Select(batch =>
                    {
                        var commands = batch.Select(m => m.Key).ToArray();

                        var sendSession = Serialization.FrameBuilder.CreateCommand(commands);

                        return new
                        {
                            batch,
                            task = sessionController.RequestTransmit(sendSession, token)
                        };
                    })
                    .ToArray();

                try
                {
                    foreach (var client in outgoingSessions)
                    {
                        var batch = client.batch;


                        try
                        {
                            var receivedSession = await client.task.ConfigureAwait(false);

                            var receivedResponse = HandleResponseErrors(receivedSession);

                            // If the first reply command is Response_Ok, it stands for the whole
                            // chunk, and every command in it completes with an EmptyResponse.
                            if (receivedResponse.CommandList.FirstOrDefault().CommandId.Mk2CommandId == CommandId.Response_Ok)
                            {

                                batch.ToList().ForEach(m => m.Value.TrySetResult(new EmptyResponse()));

                                continue;
                            }

                            // If the first reply command is Response_Error, every command in the
                            // chunk faults with a TimeoutException that names its command id.
                            if (receivedResponse.CommandList.FirstOrDefault().CommandId.Mk2CommandId == CommandId.Response_Error)
                            {
                                batch.ToList().ForEach(m => m.Value.TrySetException(new TimeoutException($"Command {m.Key.CommandId} failed with error")));

                                continue;
                            }

                            foreach (var command in receivedResponse.CommandList)
                            {
                                // Each reply command goes to the first still-pending chunk entry
                                // whose ToString text matches. If none matches, First throws, and
                                // the catch below faults the rest of the chunk.
                                var matchingBatchedCommand = batch.First(kv => !kv.Value.Task.IsCompleted && kv.Key.ToString().Equals(command.ToString()));

                                matchingBatchedCommand.Value.TrySetResult(command.Data);
                            }

                            // If at least one reply command matches a chunk command under
                            // CommandComparer, the chunk entries that are still pending are
                            // treated as done.
                            if(receivedResponse.CommandList.Intersect(batch.Select(m => m.Key), CommandComparer.Default).Any())
                            {
                                batch.Where(m => !m.Value.Task.IsCompleted).ToList().ForEach(m =>
                                {
                                    log.Debug(l => l("The command {0} is implicitly complete.", m.Key.CommandId));

                                    m.Value.TrySetResult(new EmptyResponse());
                                });
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure only affects this chunk's pending commands; the loop goes
                            // on to the next chunk.
                            batch.Where(m => !m.Value.Task.IsCompleted).ToList().ForEach(m => m.Value.TrySetException(e));
                        }
                    }
                }
                finally
                {
                    // Commands that no reply settled are cancelled here, so no SendCommand caller
                    // is left waiting. The queue is then emptied for the next batch.
                    batchedCommands.Where(m => !m.Value.Task.IsCompleted).ToList().ForEach(m =>
                    {
                        log.Error(l => l("The command {0} failed to complete as was unaccounted for within a batch response.", m.Key.CommandId));

                        m.Value.TrySetCanceled();
                    });

                    batchedCommands.Clear();

                    IsBatchInProgress = false;
                }
            }
        }

        /// <summary>
        /// In batch mode this call only returns after another flow runs CommitBatch.
        /// </summary>
        public async Task<CommandData[]> SendCommand(uint serialNumber, CancellationToken token, params Command[] commands)
        {
            if (IsBatchInProgress)
            {
                try
                {
                    log.Debug(m =>
                    {
                        m("Sending a batch of {0} commands...", commands.Length);
                    });

                    var tasks = new List<TaskCompletionSource<CommandData>>();
                    foreach (var command in commands)
                    {
                        // The token is passed here only as the state object, so cancellation comes
                        // from the registration below. RunContinuationsAsynchronously keeps
                        // CommitBatch from running the caller's continuation inline while it holds
                        // its lock.
                        var task = new TaskCompletionSource<CommandData>(token, TaskCreationOptions.RunContinuationsAsynchronously);

                        batchedCommands.Add(command, task);
                        tasks.Add(task);
                    }

                    CommandData[] results;
                    // When the token fires, this call's sources are cancelled; disposing the
                    // registration after the await removes it.
                    using (var cancelled = token.Register(() =>
                    {
                        tasks.ForEach(m => m.TrySetCanceled());
                    }))
                    {
                        // Results come back in the same order as the commands. A source that
                        // CommitBatch cancelled throws a TaskCanceledException here, and the
                        // filter below lets it pass without a warning because the token was not
                        // cancelled.
                        results = await Task.WhenAll(tasks.Select(m => m.Task)).ConfigureAwait(false);
                    }

                    log.Debug(m => m("Sent a batch of {0} commands.", commands.Length));

					return results;
				}
				catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    log.Warn(m => m("Cancelled sending a batch of {0} commands.", commands.Length));
                    throw;
                }

            }
            else
            {
                try
                {
                    log.Debug(m => m("Sending {0} commands directly...", commands.Length));

                    var sendSession = FrameBuilder.CreateCommand(commands);

                    var receivedSession = await sessionController.RequestTransmit(sendSession, token).ConfigureAwait(false);

					var receivedResponse = HandleResponseErrors(receivedSession);

					// The returned array follows the reply list, one entry per reply command, so
					// its length comes from the reply rather than from the commands sent.
					var results = receivedResponse.CommandList.Select(m => m.Data).ToArray();

                    log.Debug(m => m("Sent {0} commands directly.", commands.Length));

                    return results;
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    log.Warn(m => m("Cancelled sending {0} commands directly.", commands.Length));
                    throw;
                }
            }
        }
    }
}
