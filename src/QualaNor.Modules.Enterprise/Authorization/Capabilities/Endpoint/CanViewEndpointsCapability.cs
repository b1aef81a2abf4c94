/*
 * Declares the read capability for endpoints. Besides the list, single-item and overview actions
 * of EndpointsController, it includes the log-file replay actions: starting a replay, checking its
 * status and cancelling it. These actions are listed under this view capability rather than a
 * separate one. It also grants the shared endpoint index view and one overview view per endpoint
 * kind: TCP, TCP client, HTTP, outbound HTTP and serial.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Enterprise.Resources;
using System;

namespace QualaNor.Modules.Enterprise.Authorization.Capabilities.Endpoint;

[JSViewModel]
public class CanViewEndpointsCapability : CanViewCapability
{
    public CanViewEndpointsCapability()
    {
        ID = new Guid("563886DC-7BC3-44FC-BC4D-03E5171D8B0A");
        // Overview views are listed one literal path per endpoint kind. Another endpoint kind with
        // its own overview view would need its path added to this chain as well.
        permissionsBuilder
           .AddActionPermission<Controllers.EndpointsController>(nameof(Controllers.EndpointsController.GetMany))
           .AddActionPermission<Controllers.EndpointsController>(nameof(Controllers.EndpointsController.GetOne))
           .AddActionPermission<Controllers.EndpointsController>(nameof(Controllers.EndpointsController.GetOverview))
           .AddActionPermission<Controllers.EndpointsController>(nameof(Controllers.EndpointsController.ReplayLogFile))
           .AddActionPermission<Controllers.EndpointsController>(nameof(Controllers.EndpointsController.CheckEndpointReplayStatus))
           .AddActionPermission<Controllers.EndpointsController>(nameof(Controllers.EndpointsController.CancelReplay))
           .AddViewPermission("/Enterprise/Views/Endpoint/Index.cshtml")
           .AddViewPermission("/Enterprise/Views/TcpEndpoint/Overview.cshtml")
           .AddViewPermission("/Enterprise/Views/TcpClientEndpoint/Overview.cshtml")
           .AddViewPermission("/Enterprise/Views/HttpEndpoint/Overview.cshtml")
           .AddViewPermission("/Enterprise/Views/HttpOutboundEndpoint/Overview.cshtml")
           .AddViewPermission("/Enterprise/Views/SerialEndpoint/Overview.cshtml");
    }

    public override string DisplayName =>
       LocalizedText.CanViewEndpointsCapability_DisplayName;

    public override string Description =>
       LocalizedText.CanViewEndpointsCapability_Description;
}
