/*
 * A scope-managed telemetry session with an optional zone, optional start and end times, and the
 * asset relationships taking part, which start as an empty collection.
 */
using Sylenix.CS.Models;
using Newtonsoft.Json;

using BraviTra.Core.ViewModels.Server.Abstract;

using System;

namespace BraviTra.Core.ViewModels.Server
{
    public class TelemetrySession : ScopeManagedEntity
    {
        public TelemetrySession()
        {
            assets = new GuiObservableCollection<AssetTelemetrySessionRelationship>();
        }



        private Guid? zoneId;
        public Guid? ZoneId
        {
            get => zoneId;
            set => SetProperty(ref zoneId, value);
        }

        private DateTimeOffset? dateStarted;
        public DateTimeOffset? DateStarted
        {
            get => dateStarted;
            set => SetProperty(ref dateStarted, value);
        }

        private DateTimeOffset? dateEnded;
        public DateTimeOffset? DateEnded
        {
            get => dateEnded;
            set => SetProperty(ref dateEnded, value);
        }

        private GuiObservableCollection<AssetTelemetrySessionRelationship> assets;
        public GuiObservableCollection<AssetTelemetrySessionRelationship> Assets
        {
            get => assets;
            set => SetProperty(ref assets, value);
        }



        /// <summary>
        /// Shows the start time; a nullable DateTimeOffset with no value gives an empty string, so
        /// a session with no start date displays as blank.
        /// </summary>
        public override string ToString()
            => DateStarted.ToString();
    }
}
