/*
 * Endpoint lifecycle states with explicit values Stopped 0, Starting 1, Started 2 and Faulted 3,
 * so reordering the members keeps their numbers. The display keys carry a TcpEndpointState_
 * prefix.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Endpoints;

public enum EndpointState
{
    [Display(nameof(TcpEndpointState_Stopped), typeof(LocalizedText))]
    Stopped = 0,
    [Display(nameof(TcpEndpointState_Starting), typeof(LocalizedText))]
    Starting = 1,
    [Display(nameof(TcpEndpointState_Started), typeof(LocalizedText))]
    Started = 2,
    [Display(nameof(TcpEndpointState_Faulted), typeof(LocalizedText))]
    Faulted = 3,
}
