/*
 * Grants editing of telemetry sessions by extending the view capability, so its holder gets every
 * view permission plus the remove and save actions and the edit page, under the same fixed role.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication.Capabilities.Attributes;
using QualaNor.Modules.Session.Controllers;
using QualaNor.Modules.Session.Resources;
using System;

namespace QualaNor.Modules.Session.Authorization.Capabilities.TelemetrySession;

[JSViewModel]
[FixedRole("0ac5e5a3-991a-44de-bc12-911f5a6622d2")]
public class CanEditTelemetrySessionsCapability : CanViewTelemetrySessionsCapability
{
	public CanEditTelemetrySessionsCapability()
	{
		// This runs after the base constructor, so this ID replaces the one the view capability
		// set, while the view permissions it added stay in the builder.
		ID = new Guid("36C72B07-9F81-424E-B7E4-C230ADD47505");

		this
			.permissionsBuilder
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.Remove))
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.Save))
			.AddViewPermission("/Session/Views/TelemetrySession/Edit.cshtml");
	}

	public override string DisplayName => LocalizedText.CanEditTelemetrySessionsCapability_DisplayName;
	public override string Description => LocalizedText.CanEditTelemetrySessionsCapability_Description;
}
