/*
 * Maps one count, dose or exposure data element into an object. Attributes and the simple child
 * elements are read first, then each Calibration child, then each optional rate or total block.
 * Each block is handed to the Count, Dose, AbsorbedDose or Exposure parser. An absent block leaves
 * its property null, while the Calibration list is created even when empty. A null element yields
 * null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Sylenix.N42
{
    public class CountDoseData
    {
        // Attributes
        string CalibrationIDs { get; set; }
        string Detector { get; set; }
        QualityStatus Quality { get; set; }
        public GrossCountDetectorType DetectorType { get; set; }

        // Elements
        public DateTime StartTime { get; set; }
        public TimeSpan SampleRealTime { get; set; }
        public TimeSpan SampleLiveTime { get; set; }
        public IEnumerable<bool> Alarmed { get; set; }
        public bool AlarmSummary { get; set; }
        public IEnumerable<string> AlarmDescription { get; set; }
        public List<Calibration> Calibration { get; set; }
        public Count CountRate { get; set; }
        public IEnumerable<int> Counts { get; set; }
        public Dose DoseRate { get; set; }
        public Dose TotalDose { get; set; }
        public AbsorbedDose AbsorbedDoseRate { get; set; }
        public AbsorbedDose TotalAbsorbedDose { get; set; }
        public Exposure ExposureRate { get; set; }
        public Exposure TotalExposure { get; set; }
        public static CountDoseData FromXml(XmlElement xml)
        {
            CountDoseData out_CountRateData = null;

            if (xml != null)
            {
                // GetAttribute gives an empty string when the attribute is missing, so these two
                // text fields are not null.
                out_CountRateData = new CountDoseData
                {
                    // Attributes 
                    CalibrationIDs = xml.GetAttribute("CalibrationIDs"),
                    Detector = xml.GetAttribute("Detector"),
                };

                // DetectorType and Quality keep their enum defaults when the attribute is absent
                // or cannot be parsed.
                if (Enum.TryParse(xml.GetAttribute("DetectorType"), out GrossCountDetectorType detectorType))
                {
                    out_CountRateData.DetectorType = detectorType;
                }

                if (Enum.TryParse(xml.GetAttribute("Quality"), out QualityStatus quality))
                {
                    out_CountRateData.Quality = quality;
                }

                // Elements 
                out_CountRateData.StartTime = N42XmlHelper.GetDateTime(xml, "StartTime");
                // The times, alarm flags and descriptions come from N42XmlHelper readers keyed by
                // child element name. Alarmed and AlarmDescription are sequences, and AlarmSummary
                // is a single flag.
                out_CountRateData.SampleRealTime = N42XmlHelper.GetDuration(xml, "SampleRealTime");
                out_CountRateData.SampleLiveTime = N42XmlHelper.GetDuration(xml, "SampleLiveTime");
                out_CountRateData.Alarmed = N42XmlHelper.GetBoolList(xml, "Alarmed");
                out_CountRateData.AlarmSummary = N42XmlHelper.GetBool(xml, "AlarmSummary");
                out_CountRateData.AlarmDescription = N42XmlHelper.GetInnerTextList(xml, "AlarmDescription");

                // Calibrations are parsed in document order with Calibration.FromXml.
                out_CountRateData.Calibration = new List<Calibration>();
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName( xml,"Calibration"))
                {
                    out_CountRateData.Calibration.Add(Sylenix.N42.Calibration.FromXml(el));
                }

                // The XmlElement indexer returns only the first child with the given name, so in
                // each block below, a repeated element beyond the first is ignored.
                var CountRate = xml["CountRate"];
                if (CountRate != null)
                {
                    out_CountRateData.CountRate = Count.FromXml(CountRate);
                }

                // Counts is read as a sequence of integers, separate from the CountRate block
                // above.
                out_CountRateData.Counts = N42XmlHelper.GetIntList(xml, "Counts");

                // DoseRate and TotalDose share the Dose parser; the two absorbed-dose blocks below
                // share AbsorbedDose, and the two exposure blocks share Exposure.
                var DoseRate = xml["DoseRate"];
                if (DoseRate != null)
                {
                    out_CountRateData.DoseRate = Dose.FromXml(DoseRate);
                }

                var TotalDose = xml["TotalDose"];
                if (TotalDose != null)
                {
                    out_CountRateData.TotalDose = Dose.FromXml(TotalDose);
                }

                var AbsorbedDoseRate = xml["AbsorbedDoseRate"];
                if (AbsorbedDoseRate != null)
                {
                    out_CountRateData.AbsorbedDoseRate = AbsorbedDose.FromXml(AbsorbedDoseRate);
                }

                var TotalAbsorbedDose = xml["TotalAbsorbedDose"];
                if (TotalAbsorbedDose != null)
                {
                    out_CountRateData.TotalAbsorbedDose = AbsorbedDose.FromXml(TotalAbsorbedDose);
                }

                var ExposureRate = xml["ExposureRate"];
                if (ExposureRate != null)
                {
                    out_CountRateData.ExposureRate = Exposure.FromXml(ExposureRate);
                }

                var TotalExposure = xml["TotalExposure"];
                if (TotalExposure != null)
                {
                    out_CountRateData.TotalExposure = Exposure.FromXml(TotalExposure);
                }
            }

            return out_CountRateData;
        }
    }
}
