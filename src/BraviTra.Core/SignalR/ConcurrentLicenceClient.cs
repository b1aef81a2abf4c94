/*
 * Connects to the ConcurrentLicenceHub with the given server URI, auth state and certificate
 * thumbprint and registers no handlers; ValidateConcurrency invokes the hub method of that name
 * and returns its ApiResponse.
 */
using System;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using LogHelper = Sylenix.Logging.LogHelper;

namespace BraviTra.Core.SignalR;

public class ConcurrentLicenceClient : SignalRClient {
    private static ILogger log => LogHelper.GetLogger<ConcurrentLicenceClient>();

    public ConcurrentLicenceClient(Uri serverUri, string authState, string allowCertificateWithThumbprint) :
        base(serverUri, "ConcurrentLicenceHub", authState,
            allowCertificateWithThumbprint) {
    }

    public Task<ApiResponse> ValidateConcurrency() {
        return Invoke<ApiResponse>("ValidateConcurrency");
    }
}
