/*
 * Grants read-only access to reference points. The constructor sets a fixed ID and registers the
 * reference point index view. It also registers the filtered, option, list and single-item read
 * actions on the reference points controller. The edit capabilities derive from this class and add
 * their permissions to this set. Display text comes from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.Resources;

namespace QualaNor.Modules.Survey.Authorization.Capabilities.ReferencePoint
{
    [JSViewModel]
    public class CanViewReferencePointCapability : CanViewCapability
    {
        public CanViewReferencePointCapability()
        {
            // Derived capabilities replace this ID with their own after this constructor has run.
            ID = new System.Guid("918691e4-6692-4d9a-a7d0-7e9feb84c2b7");
            // Only read actions are listed; save and remove are added by the derived edit
            // capabilities.
            permissionsBuilder
                .AddActionPermission<ReferencePointsController>("GetFilteredReferencePoints")
                .AddActionPermission<ReferencePointsController>("GetOption")
                .AddActionPermission<ReferencePointsController>("GetOptions")
                .AddActionPermission<ReferencePointsController>("GetMany")
                .AddActionPermission<ReferencePointsController>("GetOne")
                .AddViewPermission("/Survey/Views/ReferencePoint/Index.cshtml");
        }

        public override string DisplayName => LocalizedText.CanViewReferencePointCapability_DisplayName;

        public override string Description => LocalizedText.CanViewReferencePointCapability_Description;
    }
}
