/*
 * Holds four string settings, a server URL, a zone name and two COM port names, as a bindable
 * object whose setters all go through the base class's SetProperty. No value is parsed or checked
 * here, so empty, null or malformed ports and URLs pass through unchanged to whatever reads them.
 */
using Sylenix.CS;
using Sylenix.CS.Models;

namespace BraviTra.Core.ViewModels.Configuration
{
    public class BasicSettings
        : NotifyPropertyChanged
    {
        public BasicSettings()
        {

        }

        private string serverUrl;

        public string ServerUrl
        {
            get => serverUrl;
            set => SetProperty(ref serverUrl, value);
        }

        private string zoneName;

        public string ZoneName
        {
            get => zoneName;
            set => SetProperty(ref zoneName, value);
        }

        private string dataFowarderComPort;

        public string DataFowarderComPort
        {
            get => dataFowarderComPort;
            set => SetProperty(ref dataFowarderComPort, value);
        }

        private string epdReaderComPort;

        public string EpdReaderComPort
        {
            get => epdReaderComPort;
            set => SetProperty(ref epdReaderComPort, value);
        }
    }
}
