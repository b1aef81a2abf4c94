// Stand-in for Microsoft.Web.WebView2 (Windows only): the navigation error status enum the shared pages read.
namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebErrorStatus
    {
        Unknown,
        CertificateCommonNameIsIncorrect,
        CertificateExpired,
        ClientCertificateContainsErrors,
        CertificateRevoked,
        CertificateIsInvalid,
        ServerUnreachable,
        Timeout,
        ErrorHttpInvalidServerResponse,
        ConnectionAborted,
        ConnectionReset,
        Disconnected,
        CannotConnect,
        HostNameNotResolved,
        OperationCanceled,
        RedirectFailed,
        UnexpectedError,
        ValidAuthenticationCredentialsRequired,
        ValidProxyAuthenticationRequired,
    }
}
