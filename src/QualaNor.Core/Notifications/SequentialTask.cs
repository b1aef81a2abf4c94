/*
 * Runs a given asynchronous job in the background, one run at a time, whenever Invoke is called.
 * Invoke posts a token into a channel that holds at most two tokens. A single background loop
 * reads one token per run and awaits the job before it reads the next, so any number of calls made
 * during a run collapse into at most two further runs. Dispose completes the channel, and the loop
 * ends once the channel is completed and empty.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers;
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace QualaNor.Core.Notifications
{
    /// <summary>
    ///     A task that's ensured to only being performed once a time.
    /// </summary>
    public class SequentialTask : IDisposable
    {
        readonly Channel<object> channel;
        readonly Func<Task> taskFactory;

        private static ILogger log => LogHelper.GetLogger<SequentialTask>();

        public SequentialTask(Func<Task> taskFactory)
        {
            this.taskFactory = taskFactory;

            // With capacity two and DropOldest, extra calls replace the oldest token instead of
            // blocking. For example, 10 Invoke calls during one run leave 2 runs queued.
            var channelOptions = new BoundedChannelOptions(2)
            {
                AllowSynchronousContinuations = false,
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.DropOldest
            };
            this.channel = Channel.CreateBounded<object>(channelOptions);

            // Started once in the constructor and never awaited. Exceptions from the job are
            // logged per run, so the loop keeps going after a failed run.
            Task.Run(async () =>
            {
                try
                {
                    while (!channel.Reader.Completion.IsCompleted)
                    {
                        await channel
                            .WaitToReadOrComplete(CancellationToken.None)
                            .ConfigureAwait(false);

                        if (channel.Reader.TryRead(out var _))
                        {
                            try
                            {
                                await this.taskFactory()
                                    .ConfigureAwait(false);
                            }
                            catch (Exception e)
                            {
                                log.Error("An error occurred when processing a sequential task.", e);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Not expecting anything
                    log.Error("An error occurred in the sequential task reader. This sequential task is no longer running.", e);
                }
            });
        }

        public void Dispose()
        {
            // TryComplete makes a second Dispose harmless. Tokens already queued are still read
            // before Reader.Completion finishes.
            channel.Writer.TryComplete(null);
        }

        public void Invoke()
        {
            // TryWrite does not block on this channel. After Dispose it returns false, and the
            // call has no effect.
            channel.Writer.TryWrite(default);
        }
    }
}
