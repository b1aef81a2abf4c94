using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraviTra.Core.Services.Storage
{
    /// <summary>
    /// Watches for removable drives being plugged in or taken out; the platform host supplies it.
    /// </summary>
    public abstract class RemovableStorageWatcher
    {
        public event EventHandler DeviceFound;

        public event EventHandler DeviceLost;

        public abstract void Start();

        public abstract Task<IReadOnlyCollection<RemovableStorageDevice>> GetDevices();

        protected void OnDeviceFound() => DeviceFound?.Invoke(this, EventArgs.Empty);

        protected void OnDeviceLost() => DeviceLost?.Invoke(this, EventArgs.Empty);
    }
}
