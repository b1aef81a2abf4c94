/*
 * Grants editing rights on spatial reference points and extends the reference point view
 * capability in the same way as the GPS edit capability. After the base constructor registers the
 * view permissions, this constructor sets its own ID. It then adds the spatial edit view, read,
 * save and remove actions on the spatial controller, and remove on the reference points
 * controller.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.Survey.Authorization.Capabilities.ReferencePoint;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.Resources;
using System;

namespace QualaNor.Modules.Survey.Authorization.Capabilities.SpatialReferencePoint
{
    [JSViewModel]
    public class CanEditSpatialReferencePointCapability : CanViewReferencePointCapability
    {
        public CanEditSpatialReferencePointCapability()
        {
            ID = new Guid("32f07a84-f82c-4343-b235-5eae70145992");
            // The list matches the GPS edit capability except that it points to the spatial
            // controller and spatial edit view.
            permissionsBuilder
                .AddViewPermission("Survey/Views/SpatialReferencePoint/Edit.cshtml")
                .AddActionPermission<SpatialReferencePointsController>("GetOption")
                .AddActionPermission<SpatialReferencePointsController>("Remove")
                .AddActionPermission<SpatialReferencePointsController>("GetOptions")
                .AddActionPermission<SpatialReferencePointsController>("GetMany")
                .AddActionPermission<SpatialReferencePointsController>("GetOne")
                .AddActionPermission<SpatialReferencePointsController>("Save")
                .AddActionPermission<ReferencePointsController>("Remove");
        }

        public override string DisplayName => LocalizedText.CanEditSpatialReferencePointCapability_DisplayName;

        public override string Description => LocalizedText.CanEditSpatialReferencePointCapability_Description;
    }
}
