/*
 * Authentication modes None 0, Password 1 and Token 2, each tagged with a LocalizedText display
 * key; None is the default value.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

public enum MediaServerAuthenticationType
{
    [Display("MediaServerAuthenticationType_None", typeof(LocalizedText))]
    None = 0,

    [Display("MediaServerAuthenticationType_Password", typeof(LocalizedText))]
    Password = 1,

    [Display("MediaServerAuthenticationType_Token", typeof(LocalizedText))]
    Token = 2
}
