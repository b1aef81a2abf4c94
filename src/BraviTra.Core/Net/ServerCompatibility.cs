/*
 * Results of a server compatibility check; Unknown is 0 and so the default.
 */
namespace BraviTra.Core.Net;

public enum ServerCompatibility
{
    Unknown,
    NotCompatible,
    Compatible,
    NoAdminAccount,
    InvalidLicense,
}
