/*
 * Builds a dose reading from XML, taking its unit from the Units attribute and its values from
 * N42XmlHelper.GetData. A null element yields null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace Sylenix.N42
{
    public class Dose
    {
        // Attributes
        List<double> data;
        DoseUnits Units { get; set; }
        public List<double> Data
        {
            get { return data; }
            set { data = value; }
        }

        public static Dose FromXml(XmlElement xml)
        {
            Dose out_dose = null;

            if (xml != null)
            {
                out_dose = new Dose();

                // A missing or unparseable Units value leaves the enum default.
                if (Enum.TryParse(xml.GetAttribute("Units"), out DoseUnits dunit))
                {
                    out_dose.Units = dunit;
                }

                // ToList makes a new list from the helper's sequence.
                out_dose.Data = N42XmlHelper.GetData(xml).ToList();
            }

            return out_dose;
        }
    }
}
