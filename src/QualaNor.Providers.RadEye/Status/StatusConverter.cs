/*
 * Chooses the status converter for a RadEye type string by exact, case-sensitive match, with
 * several type strings sharing one converter; an unrecognised string, null included, yields null,
 * so callers must check the result before use.
 */
namespace QualaNor.Providers.RadEye.Status
{
    public static class StatusConverter
    {
        internal static IStatusConverter GetStatusConverter(string radEyeType)
        {
            IStatusConverter result;

            switch (radEyeType)
            {
                case "FH41PR":
                case "PRDER":
                case "PRD":
                    result = new Prd.StatusConverter();
                    break;

                case "PX":
                    result = new Px.StatusConverter();
                    break;

                case "GN+":
                case "GN":
                    result = new Sprd.StatusConverter();
                    break;

                case "SX":
                    result = new Sx.StatusConverter();
                    break;

                case "FH41B2":
                    result = new G10.StatusConverter();
                    break;

                // No exception is raised for an unknown type; a fresh converter instance is
                // created on every call for known ones.
                default:
                    result = null;
                    break;
            }

            return result;
        }
    }
}
