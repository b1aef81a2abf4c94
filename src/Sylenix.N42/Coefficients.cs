/*
 * Reads one coefficient set from XML: its numbers become Value, and the Subequation attribute
 * becomes the number that Equation.GetCoefficient matches on.
 */
using System.Linq;
using System.Xml;
using System.Collections.Generic;

namespace Sylenix.N42
{
    public class Coefficients
    {
        // Attributes
        public int Subequation { get; set; }

        // Elements
        public List<double> Value { get; set; }
        public static Coefficients FromXml(XmlElement xml)
        {
            Coefficients out_ArrayXY = null;

            if (xml != null)
            {
                out_ArrayXY = new Coefficients();

                // An absent or non-integer Subequation leaves it at 0.
                if (int.TryParse(xml.GetAttribute("Subequation"), out int currSubequation))
                {
                    out_ArrayXY.Subequation = currSubequation;
                }

                out_ArrayXY.Value = N42XmlHelper.GetData(xml).ToList();
            }

            return out_ArrayXY;
        }
    }
}
