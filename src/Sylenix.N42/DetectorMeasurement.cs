/*
 * Parses one detector's measurement element into a list of gross-count measurements and at most
 * one spectrum measurement. The detector name and type are taken from attributes. A null element
 * yields null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Sylenix.N42
{
    public class DetectorMeasurement
    {
        // Attributes
        string Detector { get; set; }
        GrossCountDetectorType DetectorType { get; set; }

        public List<GrossCountMeasurement> GrossCountMeasurements { get; set; }
        public SpectrumMeasurement SpectrumMeasurement { get; set; }
        public static DetectorMeasurement FromXml(XmlElement xml)
        {
            DetectorMeasurement out_DetectorMeasurement = null;

            if (xml != null)
            {
                out_DetectorMeasurement = new DetectorMeasurement()
                {
                    // Attributes
                    Detector = xml.GetAttribute("Detector"),
                };

                // An absent or unparseable DetectorType leaves the enum's default value.
                if (Enum.TryParse(xml.GetAttribute("DetectorType"), out GrossCountDetectorType detectorType))
                {
                    out_DetectorMeasurement.DetectorType = detectorType;
                }

                // Subelements
                out_DetectorMeasurement.GrossCountMeasurements = new List<GrossCountMeasurement>();
                // Every GrossCountMeasurement child is parsed in document order; the list is
                // empty, not null, when there are none.
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName(xml, "GrossCountMeasurement"))
                {
                    out_DetectorMeasurement.GrossCountMeasurements.Add(GrossCountMeasurement.FromXml(el));
                }

                // Only the first SpectrumMeasurement child is read, and the property stays null
                // without one.
                var specMeas = xml["SpectrumMeasurement"];
                if (specMeas != null)
                {
                    out_DetectorMeasurement.SpectrumMeasurement = SpectrumMeasurement.FromXml(specMeas);
                }
            }

            return out_DetectorMeasurement;
        }
    }
}
