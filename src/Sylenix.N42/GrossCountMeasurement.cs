/*
 * Parses a gross-count measurement element. An energy window, energy units and quality come from
 * attributes. Live time, alarm flags, gross counts and background counts come from child elements
 * through N42XmlHelper. Each attribute is parsed on its own and keeps its default when missing or
 * unparseable. A null element yields null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Sylenix.N42
{
    public class GrossCountMeasurement
    {
        // Attributes
        double WindowStart { get; set; }
        double WindowEnd { get; set; }
        EnergyUnits EnergyUnits { get; set; }
        QualityStatus Quality { get; set; }

        // Elements
        public TimeSpan SampleLiveTime { get; set; }
        public IEnumerable<bool> Alarmed { get; set; }
        public IEnumerable<int> GrossCounts { get; set; }
        public IEnumerable<double> BackgroundCounts { get; set; }
        public static GrossCountMeasurement FromXml(XmlElement xml)
        {
            GrossCountMeasurement out_GrossCountMeasurement = null;

            if (xml != null)
            {
                out_GrossCountMeasurement = new GrossCountMeasurement();

                // Attributes
                if (double.TryParse(xml.GetAttribute("WindowStart"), NumberStyles.Float, CultureInfo.InvariantCulture, out double winStart))
                {
                    // The window bounds use the invariant culture with NumberStyles.Float, which
                    // excludes thousands separators. So "1,024" fails and leaves the bound at 0,
                    // while "1024.5" or "1e3" parse.
                    out_GrossCountMeasurement.WindowStart = winStart;
                }

                if (double.TryParse(xml.GetAttribute("WindowEnd"), NumberStyles.Float, CultureInfo.InvariantCulture, out double winEnd))
                {
                    out_GrossCountMeasurement.WindowEnd = winEnd;
                }

                if (Enum.TryParse(xml.GetAttribute("EnergyUnits"), out EnergyUnits eunit))
                {
                    out_GrossCountMeasurement.EnergyUnits = eunit;
                }

                if (Enum.TryParse(xml.GetAttribute("Quality"), out QualityStatus quality))
                {
                    out_GrossCountMeasurement.Quality = quality;
                }

                // Elements
                out_GrossCountMeasurement.SampleLiveTime = N42XmlHelper.GetDuration(xml, "SampleLiveTime");
                // GrossCounts is read as integers and BackgroundCounts as doubles, so the two
                // sequences differ in element type.
                out_GrossCountMeasurement.Alarmed = N42XmlHelper.GetBoolList(xml, "Alarmed");
                out_GrossCountMeasurement.GrossCounts = N42XmlHelper.GetIntList(xml, "GrossCounts");
                out_GrossCountMeasurement.BackgroundCounts = N42XmlHelper.GetDoubleList(xml, "BackgroundCounts");
            }

            return out_GrossCountMeasurement;
        }
    }
}
