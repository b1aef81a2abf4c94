using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server.Abstract;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraviTra.Core.Classes
{
    /// <summary>
    /// Runs save requests one at a time in arrival order. The queue and the isSaving flag are only
    /// touched under a lock on the queue, so requests may be added from any thread.
    /// </summary>
    public class SaveQueueManager<T> where T : Entity
    {
        private Queue<SaveRequest> saveQueue = new Queue<SaveRequest>();
        private bool isSaving;
        private static ILogger log => LogHelper.GetLogger<SaveQueueManager<T>>();

        public async Task AddRequestAsync(Func<Task<T>> task, TaskCompletionSource<bool> tcs = null, Action<T> callback = null)
        {
            if (tcs == null)
                tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            var saveRequest = new SaveRequest { TaskToRun = task, TaskCompletionSource = tcs, Callback = callback };

            bool startProcessing;
            lock (saveQueue)
            {
                saveQueue.Enqueue(saveRequest);
                startProcessing = !isSaving;
                isSaving = true;
            }

            // Only the first caller drives processing; callers arriving while a save runs just
            // wait on their own completion source.
            if (startProcessing)
            {
                await ProcessNextRequestAsync().ConfigureAwait(false);
            }

            // Completes when this caller's own request finishes; a failed save rethrows its
            // exception here.
            await tcs.Task.ConfigureAwait(false);
        }
        
        public void ClearQueue()
        {
            // Refused during a save so a request being handled is not dropped halfway.
            lock (saveQueue)
            {
                if (!isSaving) 
                {
                    saveQueue.Clear();
                    log.Debug(m => m("Clearing queue."));
                }
                else 
                {
                    log.Warn(m => m("Cannot clear the queue while saving."));
                }
            }
        }

        private async Task ProcessNextRequestAsync()
        {
            if (saveQueue.Count == 0)
                return;

            bool moreRequests = false;
            try
            {
                // isSaving was set under the lock by the caller that started this loop.
                SaveRequest currentRequest;
                lock (saveQueue)
                    currentRequest = saveQueue.Dequeue();
                try
                {
                    var t = await currentRequest.TaskToRun().ConfigureAwait(false);
                    currentRequest.Callback?.Invoke(t);
                    // The callback runs before completion, so an awaiting caller sees its effects;
                    // an exception from the callback fails the request.
                    currentRequest.TaskCompletionSource.SetResult(true);
                }
                catch (Exception ex)
                {
                    currentRequest.TaskCompletionSource.SetException(ex);
                    // Rethrown only so it is logged below; the queue carries on with the next
                    // request.
                    throw;
                }
            }
            catch (Exception ex) 
            {
                // nameof(T) always yields "T", not the entity type name.
                log.Error(m => m("Error processing task for the '{0}': {1}", nameof(T), ex.Message));    
            }
            finally
            {
                // The flag stays set while requests remain, so no second caller starts a loop
                // between this check and the recursion below.
                lock (saveQueue)
                    moreRequests = isSaving = saveQueue.Count > 0;
            }

            // Recursion drains requests queued while this one ran, each handled by whichever
            // caller started processing; the flag is read under the lock above, as a caller that
            // finds it cleared starts its own loop.
            if (moreRequests)
                await ProcessNextRequestAsync().ConfigureAwait(false);
        }

        private class SaveRequest
        {
            public Func<Task<T>> TaskToRun { get; set; }
            public TaskCompletionSource<bool> TaskCompletionSource { get; set; }
            public Action<T> Callback { get; set; }
        }
    }
}
