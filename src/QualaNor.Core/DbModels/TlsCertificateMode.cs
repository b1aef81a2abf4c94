/*
 * TLS certificate source: SelfSigned (0, the default) or Custom (1). Its display keys sit under
 * the Domain_CertificateMode_ prefix.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum TlsCertificateMode
{
    [Display(nameof(Domain_CertificateMode_SelfSigned), typeof(LocalizedText))]
    SelfSigned,

    [Display(nameof(Domain_CertificateMode_Custom), typeof(LocalizedText))]
    Custom
}
