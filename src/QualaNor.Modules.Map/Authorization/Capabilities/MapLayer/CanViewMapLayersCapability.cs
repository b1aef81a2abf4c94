/*
 * Defines the capability to view map layers: its constructor sets a fixed ID and registers the
 * read actions of MapLayerController and the layer Index view, and the edit capability derives
 * from it to inherit all of these.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Map.Controllers;
using QualaNor.Modules.Map.Resources;
using System;

namespace QualaNor.Modules.Map.Authorization.Capabilities.MapLayer
{
    [JSViewModel]
    public class CanViewMapLayersCapability : CanViewCapability
    {
        public CanViewMapLayersCapability()
        {
            ID = new("883CB0C2-0B85-45E2-B6FE-571CC171B9D4");

            // Most actions are listed twice, once by controller type and method name and once as a
            // route string; GetMapLayers appears only as a string, and GetOption is passed as a
            // literal instead of through nameof.
            permissionsBuilder.AddActionPermission<MapLayerController>(nameof(MapLayerController.GetFilteredMapLayers))
                .AddActionPermission<MapLayerController>("GetOption")
                .AddActionPermission<MapLayerController>(nameof(MapLayerController.GetOptions))
                .AddActionPermission<MapLayerController>(nameof(MapLayerController.GetMany))
                .AddActionPermission<MapLayerController>(nameof(MapLayerController.GetOne))
                .AddViewPermission(@"Map/Views/MapLayer/Index.cshtml")
                .AddActionPermission("/MapLayer/GetFilteredMapLayers")
                .AddActionPermission("/MapLayer/GetOption")
                .AddActionPermission("/MapLayer/GetOptions")
                .AddActionPermission("/MapLayer/GetMany")
                .AddActionPermission("/MapLayer/GetMapLayers")
                .AddActionPermission("/MapLayer/GetOne");
        }

        public override string DisplayName => LocalizedText.CanViewMapLayersCapability_DisplayName;

        public override string Description => LocalizedText.CanViewMapLayersCapability_Description;
    }
}
