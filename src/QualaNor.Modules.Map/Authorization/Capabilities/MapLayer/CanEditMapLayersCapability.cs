/*
 * Extends the map-layer view capability with editing: the base constructor runs first, so an
 * instance holds all the view permissions plus the Edit view and the Save and Remove actions added
 * here.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.Map.Controllers;
using QualaNor.Modules.Map.Resources;
using System;

namespace QualaNor.Modules.Map.Authorization.Capabilities.MapLayer
{
    [JSViewModel]
    public class CanEditMapLayersCapability : CanViewMapLayersCapability
    {
        public CanEditMapLayersCapability()
        {
            // Replaces the ID that the base constructor assigned, so the view and edit
            // capabilities keep separate identities.
            ID = new Guid("9585572d-7a9d-40fd-9159-67e55cb28459");

            permissionsBuilder.AddViewPermission(@"Map/Views/MapLayer/Edit.cshtml")
                .AddActionPermission<MapLayerController>(nameof(MapLayerController.Save))
                .AddActionPermission<MapLayerController>(nameof(MapLayerController.Remove))
                .AddActionPermission("MapLayer/Save")
                .AddActionPermission("/MapLayer/Remove");
        }

        public override string DisplayName => LocalizedText.CanEditMapLayersCapability_DisplayName;

        public override string Description => LocalizedText.CanEditMapLayersCapability_Description;
    }
}
