/*
 * Grants editing rights on GPS reference points on top of reference point viewing. The base
 * constructor runs first, so the permissions added here join the view permissions registered
 * there. The constructor sets a fixed ID and adds the GPS edit view. It also adds read, save and
 * remove actions on the GPS controller, plus remove on the reference points controller. Display
 * name and description come from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.Resources;
using System;

namespace QualaNor.Modules.Survey.Authorization.Capabilities.ReferencePoint
{
    [JSViewModel]
    public class CanEditGpsReferencePointCapability : CanViewReferencePointCapability
    {
        public CanEditGpsReferencePointCapability()
        {
            // Overwrites the ID set by the base constructor, so this capability has its own fixed
            // identifier.
            ID = new Guid("20627dd0-c0e2-4a4c-8512-cabfc5bea625");
            // Each Add call returns the builder, which lets the calls chain.
            permissionsBuilder
                .AddViewPermission("Survey/Views/GpsReferencePoint/Edit.cshtml")
                .AddActionPermission<GpsReferencePointsController>("GetOption")
                .AddActionPermission<GpsReferencePointsController>("Remove")
                .AddActionPermission<GpsReferencePointsController>("GetOptions")
                .AddActionPermission<GpsReferencePointsController>("GetMany")
                .AddActionPermission<GpsReferencePointsController>("GetOne")
                .AddActionPermission<GpsReferencePointsController>("Save")
                .AddActionPermission<ReferencePointsController>("Remove");
        }

        public override string DisplayName => LocalizedText.CanEditGPSReferencePointCapability_DisplayName;

        public override string Description => LocalizedText.CanEditGPSReferencePointCapability_Description;
    }
}
