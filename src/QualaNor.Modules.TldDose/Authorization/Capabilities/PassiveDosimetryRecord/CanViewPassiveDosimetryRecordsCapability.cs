/*
 * Defines the view capability for passive dosimetry records. Its constructor sets a fixed ID and
 * registers the records controller's listing, filtering, single-record and option actions, three
 * user lookup actions and the index view. The display name and description come from localized
 * text.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.TldDose.Controllers;
using QualaNor.Modules.TldDose.Resources;
using System;

namespace QualaNor.Modules.TldDose.Authorization.Capabilities.PassiveDosimetryRecord;

[JSViewModel]
public class CanViewPassiveDosimetryRecordsCapability : CanViewCapability
{
    public CanViewPassiveDosimetryRecordsCapability()
    {
        // A literal GUID keeps this identity the same on every run; the edit subclass overwrites
        // it with its own.
        ID = new Guid("86F0E60B-9596-411F-AF27-950070AC95AB");

        // The three user actions are granted by route string, while the record actions are named
        // through the controller type.
        permissionsBuilder
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetMany))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetOne))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetFilteredPassiveDosimetryRecords))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetOption))
            .AddActionPermission<PassiveDosimetryRecordsController>(nameof(PassiveDosimetryRecordsController.GetOptions))
            .AddActionPermission("/Users/GetOptions")
            .AddActionPermission("/Users/GetOption")
            .AddActionPermission("/Users/GetOne")
            .AddViewPermission("/TldDose/Views/PassiveDosimetryRecord/Index.cshtml");
    }

    public override string DisplayName { get => LocalizedText.CanViewPassiveDosimetryRecordsCapability_DisplayName; }
    public override string Description { get => LocalizedText.CanViewPassiveDosimetryRecordsCapability_Description; }
}
