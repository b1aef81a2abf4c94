/*
 * Parses a spectrum element into attributes, timing values, calibrations and channel data, then
 * can pair channel counts with calibrated values. FromXml reads identifiers and enum attributes
 * with TryParse so unknown text leaves defaults, reads timing and source type through
 * N42XmlHelper, and builds the Calibration and ChannelData lists from direct children via their
 * own parsers. CalibrateChannelData depends on those lists being populated and uses only the first
 * calibration and its first equation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    public class Spectrum
    {
        public List<Calibration> Calibration { get; set; }

        public List<ChannelData> ChannelData { get; set; }

        public String DisplayName
        {
            // Returns the private ID, which FromXml fills from either the ID or the id attribute.
            get { return this.ID; }
        }

        public string DetectorType { get; set; }

        public TimeSpan DwellDuration { get; set; }

        public string EnergyCalibrationReference { get; set; }

        public int ElapsedSweeps { get; set; }

        public TimeSpan LiveTime { get; set; }

        public TimeSpan RealTime { get; set; }

        public SourceType SourceType { get; set; }

        public DateTime StartTime { get; set; }

        #region Private Fields

        private string BackgroundSpectrumID { get; set; }
        private string CalibrationIDs { get; set; }
        private string CalibrationSpectrumID { get; set; }
        private String Detector { get; set; }
        private String ID { get; set; }
        private QualityStatus Quality { get; set; }
        private int SampleNumber { get; set; }
        private SpectrumType Type { get; set; }

        #endregion Private Fields

        public static Spectrum FromXml(XmlElement xml)
        {
            Spectrum spectrum = null;
            if (xml != null)
            {
                spectrum = new Spectrum();

                SpectrumType type;
                // Enum.TryParse without ignoreCase needs exact member casing; on failure Type
                // stays PHA, value 0.
                if (System.Enum.TryParse(xml.GetAttribute(@"Type"), out type))
                {
                    spectrum.Type = type;
                }

                spectrum.Detector = xml.GetAttribute(@"Detector");

                QualityStatus status;
                if (System.Enum.TryParse(xml.GetAttribute(@"Quality"), out status))
                {
                    spectrum.Quality = status;
                }
                // Both casings of the identifier attribute are accepted, with ID preferred when
                // present; if neither exists the result is an empty string.
                spectrum.ID = xml.HasAttribute("ID") ? xml.GetAttribute("ID") : xml.GetAttribute("id");
                spectrum.CalibrationIDs = xml.GetAttribute(@"CalibrationIDs");

                spectrum.BackgroundSpectrumID = xml.GetAttribute(@"BackgroundSpectrumID");
                spectrum.CalibrationSpectrumID = xml.GetAttribute(@"CalibrationSpectrumID");

                int result;
                // A missing or non-numeric attribute leaves SampleNumber at 0.
                if (int.TryParse(xml.GetAttribute(@"SampleNumber"), out result))
                {
                    spectrum.SampleNumber = result;
                }

                spectrum.StartTime = N42XmlHelper.GetDateTime(xml, @"StartTime");
                spectrum.RealTime = N42XmlHelper.GetDuration(xml, @"RealTime");
                spectrum.LiveTime = N42XmlHelper.GetDuration(xml, @"LiveTime");
                spectrum.DwellDuration = N42XmlHelper.GetDuration(xml, @"DwellDuration");
                spectrum.ElapsedSweeps = N42XmlHelper.GetInt(xml, @"ElapsedSweeps");
                spectrum.SourceType = N42XmlHelper.GetEnum<SourceType>(xml, @"SourceType");

                spectrum.DetectorType = N42XmlHelper.GetInnerText(xml, @"DetectorType");

                // Read from a lower-case attribute name, unlike the capitalised attribute names
                // above.
                spectrum.EnergyCalibrationReference = xml.GetAttribute("energyCalibrationReference");

                spectrum.Calibration = new List<Calibration>();
                foreach (XmlElement element in xml.GetChildNodesByTagName("Calibration"))
                {
                    spectrum.Calibration.Add(Sylenix.N42.Calibration.FromXml(element));
                }

                spectrum.ChannelData = new List<ChannelData>();
                foreach (XmlElement element in xml.GetChildNodesByTagName("ChannelData"))
                {
                    spectrum.ChannelData.Add(Sylenix.N42.ChannelData.FromXml(element));
                }
            }

            return spectrum;
        }

        /// <summary>
        /// if an energy calibation is present use it to make return a calibrated
        /// set of points as keV vs counts
        /// </summary>
        public List<object[]> CalibrateChannelData(List<double> channelData)
        {
            var calibratedChannelData = new List<object[]>();

            // Calibration must be non-null, which FromXml ensures; on a Spectrum created directly
            // the list is null and FirstOrDefault throws ArgumentNullException.
            var calibration = Calibration.FirstOrDefault();

            if (calibration != null && calibration.Equation.FirstOrDefault() != null)
            {
                var em = calibration.Equation.FirstOrDefault();
                for (int i = 0; i < channelData.Count; i++)
                {
                    // Channels are numbered from 1, so for data 5, 7 the result pairs Evaluate(1)
                    // with 5 and Evaluate(2) with 7; with no calibration or equation the list is
                    // returned empty.
                    calibratedChannelData.Add(new object[] { em.Evaluate(i + 1), channelData[i] });
                }
            }

            return calibratedChannelData;
        }
    }
}
