/*
 * Base for port watchers. Subclasses fill the observable AvailablePorts list in Start, and the
 * base Stop clears it; Dispose runs Stop as well.
 */
using System.Collections.ObjectModel;

namespace Sylenix.IO.Ports.ComPort
{
    /// <summary>
    /// Keeps AvailablePorts up to date while started. Loaded is raised when IsLoaded becomes true.
    /// </summary>
    public abstract class PortWatcher : IDisposable
    {
        private bool isLoaded;

        public ObservableCollection<Port> AvailablePorts { get; } = new ObservableCollection<Port>();

        public event EventHandler Loaded;

        public bool IsLoaded
        {
            get => isLoaded;
            protected set
            {
                // Keeping the old value means Loaded fires only on a change from false to true;
                // setting true again, or setting false, raises nothing.
                var wasLoaded = isLoaded;
                isLoaded = value;
                if (value && !wasLoaded)
                {
                    Loaded?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public abstract void Start();

        public virtual void Stop()
        {
            AvailablePorts.Clear();
        }

        public virtual void Dispose()
        {
            Stop();
        }
    }
}
