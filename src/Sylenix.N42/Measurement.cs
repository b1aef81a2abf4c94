/*
 * Builds one measurement object from an XML element by reading its UUID attribute and handing each
 * recognised child element to that type's own FromXml parser. Instrument, count/dose and analysis
 * blocks are optional single children, so their properties stay null when absent. Detector data
 * and spectra are collected from every matching direct child into lists that are created even when
 * empty. A null element yields a null measurement.
 */
using System.Collections.Generic;
using System.Xml;

namespace Sylenix.N42
{
    public class Measurement
    {
        public AnalysisResults AnalysisResults { get; set; }   
        public CountDoseData CountDoseData { get; set; }
        public List<DetectorData> DetectorData { get; set; }
        public InstrumentInformation InstrumentInformation { get; set; }
        public XmlElement MeasuredItemInformation { get; set; }
        public List<Spectrum> Spectra { get; set; }
        public static Measurement FromXml(System.Xml.XmlElement xml)
        {
            Measurement measurement = null;
            if (xml != null)
            {
                measurement = new Measurement
                {
                    UUID = xml.GetAttribute(@"UUID")
                };

                // The indexer returns only the first direct child with this name; any further
                // InstrumentInformation siblings are ignored.
                XmlElement instrumentInfoXml = xml[@"InstrumentInformation"];
                if (instrumentInfoXml != null)
                {
                    measurement.InstrumentInformation = InstrumentInformation.FromXml(instrumentInfoXml);
                }

                measurement.DetectorData = new List<DetectorData>();
                // Only direct children are scanned, so DetectorData nested deeper is not picked
                // up; the list keeps document order.
                foreach (XmlElement element in xml.GetChildNodesByTagName("DetectorData")) {
                    measurement.DetectorData.Add(Sylenix.N42.DetectorData.FromXml(element));
                }

                //Capture the COUNTS/DOSE
                XmlElement countDoseXml = xml[@"CountDoseData"];

                if (countDoseXml != null)
                {
                    measurement.CountDoseData = CountDoseData.FromXml(countDoseXml);
                }

                measurement.Spectra = new List<Spectrum>();
                foreach (XmlElement element in xml.GetChildNodesByTagName("Spectrum"))
                {
                    measurement.Spectra.Add(Spectrum.FromXml(element));
                }

                XmlElement analysisResultsXml = xml[@"AnalysisResults"];
                if (analysisResultsXml != null) {
                    measurement.AnalysisResults = AnalysisResults.FromXml(analysisResultsXml);
                }
            }
            return measurement;
        }

        #region Private Fields

        /// <summary>
        /// GetAttribute yields an empty string, not null, when the UUID attribute is absent.
        /// </summary>
        private string UUID { get; set; }

        #endregion Private Fields
    }
}
