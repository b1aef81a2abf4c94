/*
 * Reads an energy calibration element into its ID and, when present, its three coefficient values.
 * A null element yields null.
 */
using System.Xml;

namespace Sylenix.N42
{
    public class EnergyCalibration
    {
        // Attributes
        public string ID { get; set; }

        // Child Elements
        public CoefficientValues CoefficientValues { get; set; }
        public static EnergyCalibration FromXml(XmlElement xml)
        {
            EnergyCalibration out_EnergyCalibration = null;

            if (xml != null)
            {
                // XML attribute names are case-sensitive, so the ID is taken from "ID" and, only
                // when that attribute is absent, from "id"; with neither, it is an empty string.
                out_EnergyCalibration = new EnergyCalibration()
                {
                    ID = xml.HasAttribute("ID") ? xml.GetAttribute("ID") : xml.GetAttribute("id")
                };

                var caliValues = xml["CoefficientValues"];
                if (caliValues != null)
                {
                    out_EnergyCalibration.CoefficientValues = CoefficientValues.FromXml(caliValues);
                }
            }

            return out_EnergyCalibration;
        }
    }
}
