/*
 * Creates the unit converter for a RadEye type string by exact, case-sensitive match; only "SX"
 * and "SPRD-GN" are recognised, and any other string, null included, returns null, which callers
 * must check.
 */
using QualaNor.Providers.RadEye.Units.Interfaces;
using QualaNor.Providers.RadEye.Units.Sx;
using QualaNor.Providers.RadEye.Units.SprdGd;

namespace QualaNor.Providers.RadEye.Units
{
    public class UnitConverterFactory
    {
        internal static IUnitConverter GetUnitConverter(string radEyeType)
        {
            IUnitConverter result;

            switch (radEyeType)
            {
                case "SX":
                    result = new SxUnitConverter();
                    break;

                case "SPRD-GN":
                    result = new SprdGnUnitConverter();
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }
    }
}
