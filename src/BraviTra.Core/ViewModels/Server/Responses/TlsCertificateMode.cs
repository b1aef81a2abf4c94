/*
 * TLS certificate source: SelfSigned is 0 and so the default, and Custom is 1.
 */
namespace BraviTra.Core.ViewModels.Server.Responses;

public enum TlsCertificateMode
{
    SelfSigned,
    Custom,
}
