/*
 * Reads one identified nuclide from an XML element: name, type and remark come from child text
 * (null if missing), activity from every NuclideActivity child parsed as a double, and the
 * confidence indication as a number defaulting to 0.
 */
using System.Xml;

namespace Sylenix.N42
{
    public class Nuclide
    {
        public doubleUnc NuclideActivity { get; set; }

        public string NuclideIDConfidenceDescription { get; set; }

        public double NuclideIDConfidenceIndication { get; set; }

        public string NuclideName { get; set; }

        public string NuclideType { get; set; }

        public string Remark { get; set; }

        public static Nuclide FromXml(XmlElement xml)
        {
            Nuclide nuclide = null;
            if (xml != null)
            {
                // The confidence description is taken from an attribute, not a child element, and
                // is empty when absent.
                nuclide = new Nuclide
                {
                    Remark = N42XmlHelper.GetInnerText(xml, @"Remark"),
                    NuclideName = N42XmlHelper.GetInnerText(xml, @"NuclideName"),
                    NuclideType = N42XmlHelper.GetInnerText(xml, @"NuclideType"),
                    NuclideActivity = new doubleUnc(N42XmlHelper.GetDoubleList(xml, @"NuclideActivity")),
                    NuclideIDConfidenceIndication = N42XmlHelper.GetDouble(xml, @"NuclideIDConfidenceIndication"),
                    NuclideIDConfidenceDescription = xml.GetAttribute("NuclideIDConfidenceDescription")
                };
            }
            return nuclide;
        }
    }
}
