using System;
using BraviTra.Core.SignalR;
using BraviTra.Core.ViewModels.Abstractions;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.ViewModels
{
    /// <summary>
    /// A proximity row stands for a sensor heard nearby over local telemetry. It has no issue
    /// record, so there is nothing to load from the server for it.
    /// </summary>
    public class ProximityRowViewModel : MonitoringRowViewModel
    {
        public ProximityRowViewModel(Sensor sensor)
            : base(DateTimeOffset.UtcNow)
        {
            Init();
            Sensor = sensor;
        }

        public override void Load(CollectionChangedClient collectionChangedClient)
        {
        }

        public override void Unload()
        {
        }
    }
}
