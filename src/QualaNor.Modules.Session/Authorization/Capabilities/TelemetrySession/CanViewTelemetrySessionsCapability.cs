/*
 * Grants read access to telemetry sessions. It gives a fixed ID and registers the listing, single
 * fetch, filtered paging, CSV download and session-asset actions, plus the index, overview and
 * shared header views, on the inherited permissions builder. The edit capability derives from this
 * class, so editors also receive every permission granted here.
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
public class CanViewTelemetrySessionsCapability : CanViewCapability
{
	public CanViewTelemetrySessionsCapability()
	{
		ID = new Guid("90911CCA-0919-44B1-8FFB-15D31E4B22A9");

		// Using nameof ties each permission to the controller method, so renaming a method changes
		// the name it grants.
		this
			.permissionsBuilder
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.GetMany))
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.GetOne))
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.GetFilteredTelemetrySessions))
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.DownloadTelemetrySessionsCsv))
			.AddActionPermission<TelemetrySessionsController>(nameof(TelemetrySessionsController.GetAssetsForEntity))
			.AddViewPermission("/Session/Views/TelemetrySession/Index.cshtml")
			.AddViewPermission("/Session/Views/TelemetrySession/Overview.cshtml")
			.AddViewPermission("/Session/Views/Shared/SessionHeader.cshtml");
	}

	public override string DisplayName => LocalizedText.CanViewTelemetrySessionsCapability_DisplayName;
	public override string Description => LocalizedText.CanViewTelemetrySessionsCapability_Description;
}
