/*
 * Declares a view capability for the map home page: its constructor gives it a fixed ID and fills
 * the inherited permissionsBuilder with each route the page's actions are registered under, plus
 * the Index view, while its display name and description come from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Map.Resources;
using System;

namespace QualaNor.Modules.Map.Authorization.Capabilities.Home
{
    [JSViewModel]
    public class CanAccessMapIndexCapability : CanViewCapability
    {
        public CanAccessMapIndexCapability()
        {
            // A literal GUID, so every instance carries the same identity; changing it makes this
            // a different capability to anything that compares capabilities by ID.
            ID = new Guid("f70bd676-332c-442c-ad4f-0e43267122da");

            // Each route is a plain string with a leading slash, chained because each call returns
            // the builder; the list mixes reads, subscription routes and one write,
            // /ViewSettings/Save, and names lookups in both the GetOptions and GetOption forms.
            permissionsBuilder
                .AddActionPermission("/ViewSettings/GetOne")
                .AddActionPermission("/ReferencePoints/GetFilteredReferencePoints")
                .AddActionPermission("/SamplePoints/GetFilteredSamplePoints")
                .AddActionPermission("/Sensors/GetFilteredSensors")
                .AddActionPermission("/Sensors/SubscribeToActiveEvents")
                .AddActionPermission("/SamplePointRequests/GetFilteredSamplePointRequests")
                .AddActionPermission("/Events/GetFilteredEvents")
                .AddActionPermission("/ViewSettings/Save")
                .AddActionPermission("/MapLayer/GetOptions")
                .AddActionPermission("/SensorTypes/GetOptions")
                .AddActionPermission("/Zones/GetOptions")
                .AddActionPermission("/ColorBandConfiguration/GetOptions")
                .AddActionPermission("/Facilities/GetOptions")
                .AddActionPermission("/Customers/GetOptions")
                .AddActionPermission("/Sensors/GetOptions")
                .AddActionPermission("/Users/GetOptions")
                .AddActionPermission("/Users/GetOne")
                .AddActionPermission("/Assets/GetOne")
                .AddActionPermission("/Activities/GetOne")
                .AddActionPermission("/SensorSettings/GetOne")
                .AddActionPermission("/MapLayer/GetOption")
                .AddActionPermission("/SensorTypes/GetOption")
                .AddActionPermission("/Zones/GetOption")
                .AddActionPermission("/ColorBandConfiguration/GetOption")
                .AddActionPermission("/Facilities/GetOption")
                .AddActionPermission("/Customers/GetOption")
                .AddActionPermission("/Sensors/GetOption")
                .AddActionPermission("/Users/GetOption")
                .AddActionPermission("/MapLayer/GetOne")
                .AddActionPermission("/Sensors/SubscribeToMostRecent")
                .AddActionPermission("/Sensors/GetIssuedRecords")
                .AddActionPermission("/ColorBandConfiguration/GetOne")
                .AddActionPermission("/ColorBandConfiguration/GetBands")
                .AddActionPermission("/ColorBandConfiguration/GetSensorTypeConfigs")
                .AddActionPermission("/Sensors/SubscribeToState")
                .AddActionPermission("/Sensors/Subscribe")
                .AddActionPermission("/SamplePoints/GetMeasurement")
                .AddViewPermission(@"/Map/Views/Home/Index.cshtml");
        }

        /// <summary>
        /// Both the name and the description are taken from the module's LocalizedText resources
        /// rather than written here as literals.
        /// </summary>
        public override string DisplayName => LocalizedText.MapIndexCapability_DisplayName;

        public override string Description => LocalizedText.MapIndexCapability_Description;
    }
}
