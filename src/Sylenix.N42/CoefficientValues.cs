/*
 * Reads up to three numeric coefficients from an XML element into T0, T1 and T2. A null element
 * yields null.
 */
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    public class CoefficientValues
    {
        public double T0 { get; set; }
        public double T1 { get; set; }
        public double T2 { get; set; }
        public static CoefficientValues FromXml(XmlElement xml)
        {
            CoefficientValues out_CoefficientValues = null;

            if (xml != null)
            {
                out_CoefficientValues = new CoefficientValues();
                var coeffValues = N42XmlHelper.GetData(xml).ToList();

                // ElementAtOrDefault fills missing positions with 0 and extra values are ignored,
                // so a list [1.5, 2] gives T0 = 1.5, T1 = 2 and T2 = 0.
                out_CoefficientValues.T0 = coeffValues.ElementAtOrDefault(0);
                out_CoefficientValues.T1 = coeffValues.ElementAtOrDefault(1);
                out_CoefficientValues.T2 = coeffValues.ElementAtOrDefault(2);
            }

            return out_CoefficientValues;
        }
    }
}
