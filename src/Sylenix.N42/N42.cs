using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    /// <summary>
    /// Wraps the raw XML string. Nothing is parsed until a list property is first read, so
    /// malformed XML throws there rather than in FromXml.
    /// </summary>
    public class N42
    {
        /// <summary>
        /// calibrations captured from the file
        /// </summary>
        private List<Calibration> calibrations;

        private List<EnergyCalibration> energyCalibrations;
        private List<Measurement> measurements;

        public string XML { get; set; }

        public List<Calibration> Calibrations
        {
            get
            {
                // Parsed once and cached, so setting XML afterwards does not refresh this list.
                // When XML is null the loader returns null and the list stays empty.
                if (calibrations == null)
                {
                    var loadedCalibrations = new List<Calibration>();

                    // Each of the three list properties loads and parses the whole document
                    // separately.
                    var calibratonXml = XmlLoader.LoadElement(this.XML, "RadInstrumentData");
                    foreach (XmlElement element in calibratonXml.GetChildNodesByTagName("RadCalibration"))
                    {
                        loadedCalibrations.Add(Calibration.FromXml(element));
                    }

                    calibrations = loadedCalibrations;
                }

                return calibrations;
            }
            private set { calibrations = value; }
        }

        public List<EnergyCalibration> EnergyCalibrations
        {
            get
            {
                if (energyCalibrations == null)
                {
                    var loadedEnergyCalibrations = new List<EnergyCalibration>();

                    var calibratonXml = XmlLoader.LoadElement(this.XML, "RadInstrumentData");
                    foreach (XmlElement element in calibratonXml.GetChildNodesByTagName("EnergyCalibration"))
                    {
                        loadedEnergyCalibrations.Add(EnergyCalibration.FromXml(element));
                    }

                    energyCalibrations = loadedEnergyCalibrations;
                }

                return energyCalibrations;
            }
            private set { energyCalibrations = value; }
        }

        /// <summary>
        /// measurements captured from the file
        /// </summary>
        public List<Measurement> Measurements
        {
            get
            {
                if (measurements == null)
                {
                    var loadedMeasurements = new List<Measurement>();

                    var measurementsXml = XmlLoader.LoadElement(this.XML, "RadInstrumentData");
                    foreach (System.Xml.XmlElement element in measurementsXml.GetChildNodesByTagName("RadMeasurement"))
                    {
                        loadedMeasurements.Add(Measurement.FromXml(element));
                    }

                    measurements = loadedMeasurements;
                }

                return measurements;
            }
            private set { measurements = value; }
        }

        /// <summary>
        /// return the original xml
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return XML;
        }

        /// <summary>
        /// cast from xml string
        /// </summary>
        /// <param name="xml">xml string</param>
        public static implicit operator N42(string xml)
        {
            // Only stores the string; see the note on the class about when parsing happens.
            return FromXml(xml);
        }

        /// <summary>
        /// cast to string to allow string functions to be applied
        /// </summary>
        /// <param name="n42">N42 instance</param>
        public static implicit operator string(N42 n42)
        {
            return n42.XML;
        }

        /// <summary>
        /// return a new N42 class from an xml serialised string
        /// </summary>
        /// <param name="xmlString">xml serialised string</param>
        public static N42 FromXml(string xmlString)
        {
            N42 n42 = new N42
            {
                XML = xmlString
            };
            return n42;
        }

        /// <summary>
        /// Get all nuclides from all AnalysisResults within the measurement set
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Nuclide> GetAllNuclides()
        {
            // OfType drops measurements without AnalysisResults and results without
            // NuclideAnalysis. The query is deferred, so Measurements is read when the caller
            // enumerates.
            return Measurements
                .Select(m => m.AnalysisResults)
                .OfType<AnalysisResults>()
                .Select(m => m.NuclideAnalysis)
                .OfType<NuclideAnalysis>()
                .SelectMany(m => m.Nuclides);
        }

        /// <summary>
        /// Get all count dose measurements
        /// </summary>
        public List<CountDoseData> GetCountDoseData()
        {
            return Measurements
                .Select(m => m.CountDoseData)
                .OfType<CountDoseData>()
                .ToList();
        }

        /// <summary>
        /// get the max count rate recorded in the data.
        /// This is useful for detector health checks
        /// </summary>
        public double GetMaxCountRate()
        {
            // Takes the peak of each CountRate series, then the peak across measurements. For
            // example, series peaks of 12 and 40 cps give 40.
            var cs = Measurements
                 .Select(m => m.CountDoseData)
                 .OfType<CountDoseData>()
                 .Select(m => m.CountRate)
                 .OfType<Count>()
                 .Select(m => m.ToCountsPerSecond().Max())
                 .ToList();

            // With no count-rate data this returns 0, which cannot be told apart from a recorded
            // rate of zero.
            if (cs.Count == 0)
            {
                return 0;
            }
            else
            {
                return cs.Max();
            }
        }
    }
}
