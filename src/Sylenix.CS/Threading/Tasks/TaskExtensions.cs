using System;
using System.Threading.Tasks;

namespace Sylenix.Threading.Tasks
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Gives a result type for a task that has no value, so plain tasks can be used where a
        /// Task of some result is needed.
        /// </summary>
        public class Void
        {

        }

        /// <summary>
        /// Asynchronously waits for the task to complete and will return null.
        /// </summary>
        /// <param name="task"><see cref="Task"/> instance on which to operate.</param>
        /// <returns>await-able <see cref="Task"/> result</returns>
        public static async Task<Void> AsVoidResult(this Task task)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context; the result is always
            // null.
            await task.ConfigureAwait(false);
            return null;
        }
    }
}
