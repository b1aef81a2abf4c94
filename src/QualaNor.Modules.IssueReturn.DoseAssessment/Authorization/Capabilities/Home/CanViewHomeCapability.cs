/*
 * Declares a view capability, with a fixed ID, for the dose-assessment home page. It grants that
 * page's view and the DoseAssessment actions the page relies on, plus single-item reads on several
 * related controllers. The capability's display name and description come from localized
 * resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using System;


namespace QualaNor.Modules.IssueReturn.DoseAssessment.Authorization.Capabilities.Home
{

    [JSViewModel]
    public class CanViewHomeCapability : CanViewCapability
    {

        public CanViewHomeCapability()
        {
            // The ID is a literal Guid, so every instance of this capability carries the same
            // identity.
            ID = new Guid("37A2AA2C-26FD-418A-AF02-4C1D2DC0F4BA");
            permissionsBuilder.AddActionPermission(
                "/DoseAssessment/GetHomeIndexModel", 
                "/DoseAssessment/InsertIssueReturn",  
                "/DoseAssessment/Push",  
                "/DoseAssessment/Pull",  
                "/DoseAssessment/GetMany",
                "/DoseAssessment/GetOne",
                "/DoseAssessment/Remove",
                "/SensorResults/GetOne",
                "/Users/GetOne",
                "/Sensors/GetOne",
                "/Activities/GetOne",
                "/SensorSettings/GetOne"
                )
                .AddViewPermission("/IssueReturn.DoseAssessment/Views/Home/Index.cshtml");
        }

        public override string DisplayName => Resources.LocalizedText.CanViewHomeCapability_DisplayName;

        public override string Description => Resources.LocalizedText.CanViewHomeCapability_Description;
    }

}
