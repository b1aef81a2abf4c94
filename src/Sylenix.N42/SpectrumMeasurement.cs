/*
 * Reads a spectrum measurement element: the SpectrumAvailable and Alarmed flags from every
 * matching child, and a list of spectra each parsed by Spectrum.FromXml.
 */
using System.Collections.Generic;
using System.Xml;

namespace Sylenix.N42
{
    public class SpectrumMeasurement
    {
        public IEnumerable<bool> Alarmed { get; set; }

        public List<Spectrum> Spectra { get; set; }

        public IEnumerable<bool> SpectrumAvailable { get; set; }

        public static SpectrumMeasurement FromXml(XmlElement xml)
        {
            SpectrumMeasurement spectrumMeasurement = null;
            if (xml != null)
            {
                // The two flag properties hold lazy iterators over the XML, so bool parsing and
                // any FormatException happen when they are enumerated, not here.
                spectrumMeasurement = new SpectrumMeasurement
                {
                    SpectrumAvailable = N42XmlHelper.GetBoolList(xml, "SpectrumAvailable"),
                    Alarmed = N42XmlHelper.GetBoolList(xml, "Alarmed")
                };

                spectrumMeasurement.Spectra = new List<Spectrum>();
                foreach (XmlElement element in xml.GetChildNodesByTagName("Spectrum"))
                {
                    spectrumMeasurement.Spectra.Add(Spectrum.FromXml(element));
                }
            }

            return spectrumMeasurement;
        }
    }
}
