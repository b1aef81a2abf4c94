using System;
using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.Core.Services
{
    /// <summary>
    /// Installs a newer version of the app; the platform host supplies how.
    /// </summary>
    public abstract class UpdaterService
    {
        /// <summary>Set once an update has been started, and cleared again when it fails.</summary>
        protected bool hasUpdateStarted;

        public abstract Task<bool> IsUpdateAvailable();

        public abstract bool IsUpdating();

        public abstract Task<UpdateResult> Update(CancellationToken token);

        protected void OnUpdateStarted() => hasUpdateStarted = true;

        protected void OnUpdateFailed(string errorMessage) => hasUpdateStarted = false;
    }

    /// <summary>
    /// The outcome of an update: it succeeded unless an error message was given.
    /// </summary>
    public class UpdateResult
    {
        public UpdateResult()
        {
        }

        public UpdateResult(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Succeeded => ErrorMessage is null;
    }
}
