/*
 * Holds unsigned counters that raise change notifications through SetProperty when assigned, so a
 * bound view refreshes as a client increments them; SensorInterfaceClient updates SuccessCount and
 * FailCount after each post.
 */
using Sylenix.CS.Models;

namespace QualaNor.Client.Shared
{
    public class ClientStats : NotifyPropertyChanged
    {
        private uint successCount;

        private uint failCount;

        private uint bytesread;

        public uint SuccessCount
        {
            get => this.successCount;
            set => this.SetProperty(ref this.successCount, value);
        }

        public uint FailCount
        {
            get => this.failCount;
            set => this.SetProperty(ref this.failCount, value);
        }

        public uint BytesRead
        {
            get => this.bytesread;
            set => this.SetProperty(ref this.bytesread, value);
        }
    }
}
