/*
 * Builds an exposure reading from XML, taking its unit from the Units attribute and its values
 * from N42XmlHelper.GetData. A null element yields null.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

namespace Sylenix.N42
{
    public class Exposure
    {
        // Attributes
        ExposureUnits Units { get; set; }
        public List<double> Data { get; set; }
        public static Exposure FromXml(XmlElement xml)
        {
            Exposure out_Exposure = null;

            if (xml != null)
            {
                out_Exposure = new Exposure();

                // Units keeps the enum default when the attribute is absent or cannot be parsed.
                if (Enum.TryParse(xml.GetAttribute("Units"), out ExposureUnits expUnits))
                {
                    out_Exposure.Units = expUnits;
                }

                out_Exposure.Data = N42XmlHelper.GetData(xml).ToList();
            }

            return out_Exposure;
        }
    }
}
