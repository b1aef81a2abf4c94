/*
 * Builds an absorbed-dose reading from an XML element. The unit comes from the Units attribute and
 * the values from N42XmlHelper.GetData. A null element yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    public class AbsorbedDose
    {
        // Attributes
        List<double> data;
        AbsorbedDoseUnits Units { get; set; }
        public List<double> Data
        {
            get { return data; }
            set { data = value; }
        }
        public static AbsorbedDose FromXml(XmlElement xml)
        {
            AbsorbedDose out_AbsorbedDose = null;

            if (xml != null)
            {
                out_AbsorbedDose = new AbsorbedDose();

                // A missing or unparseable Units value fails the parse and leaves Units at the
                // enum's default.
                if (Enum.TryParse(xml.GetAttribute("Units"), out AbsorbedDoseUnits unit))
                {
                    out_AbsorbedDose.Units = unit;
                }

                out_AbsorbedDose.Data = N42XmlHelper.GetData(xml).ToList();
            }

            return out_AbsorbedDose;
        }
    }
}
