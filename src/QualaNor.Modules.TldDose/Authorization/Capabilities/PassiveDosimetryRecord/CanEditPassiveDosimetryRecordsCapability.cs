/*
 * Defines the edit capability for passive dosimetry records. It extends the view capability, so a
 * holder gets every permission the base constructor registered. On top of those it adds the save,
 * remove, single-record and next-issue-number actions and the edit view.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.TldDose.Controllers;
using QualaNor.Modules.TldDose.Resources;
using System;
using System.Collections.Generic;

namespace QualaNor.Modules.TldDose.Authorization.Capabilities.PassiveDosimetryRecord;

[JSViewModel]
public class CanEditPassiveDosimetryRecordsCapability : CanViewPassiveDosimetryRecordsCapability
{
    public CanEditPassiveDosimetryRecordsCapability()
    {
        // This runs after the base constructor, so it replaces the ID assigned there and gives the
        // edit capability its own identity.
        ID = new Guid("39E9A02F-14C7-4760-9D43-6376C4C04438");

        permissionsBuilder
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.Save))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.Remove))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetOne))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetNextIssueNumber))
            .AddViewPermission("/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml");
    }

    public override string DisplayName { get => LocalizedText.CanEditPassiveDosimetryRecordsCapability_DisplayName; }
    public override string Description { get => LocalizedText.CanEditPassiveDosimetryRecordsCapability_Description; }
}
