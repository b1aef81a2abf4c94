/*
 * A scope-managed zone with a name, a GPS location and an optional byte access code for controlled
 * areas, each raising change notifications through SetProperty.
 */
using Newtonsoft.Json;

using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.SensorTypes.Models;

namespace BraviTra.Core.ViewModels.Server
{
    public class Zone : ScopeManagedEntity
    {
        public Zone()
        {
        }



        private string name;
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        private GpsLocation location;
        public GpsLocation Location
        {
            get => location;
            set => SetProperty(ref location, value);
        }

        /// <summary>
        /// Holds 0 to 255, or null when no code is set.
        /// </summary>
        private byte? controlledAreaAccessCode;
        public byte? ControlledAreaAccessCode
        {
            get => controlledAreaAccessCode;
            set => SetProperty(ref controlledAreaAccessCode, value);
        }
    }
}
