/*
 * Turns an analysis-results XML element into an object holding two text fields, read with
 * N42XmlHelper.GetInnerText, and a parsed nuclide analysis when one is present. A null element
 * yields null.
 */
using System.Xml;

namespace Sylenix.N42
{
    public class AnalysisResults
    {
        public NuclideAnalysis NuclideAnalysis { get; set; }
        public string Remark { get; set; }
        public string ThreatDescription { get; set; }
        public static AnalysisResults FromXml(XmlElement xml)
        {
            AnalysisResults out_AnalysisResults = null;

            if (xml != null)
            {
                out_AnalysisResults = new AnalysisResults
                {
                    Remark = N42XmlHelper.GetInnerText(xml, "Remark"),
                    ThreatDescription = N42XmlHelper.GetInnerText(xml, "ThreatDescription")
                };

                // NuclideAnalysis
                var NuclideAnalysis = xml["NuclideAnalysis"];
                // The indexer returns only the first NuclideAnalysis child, so any later ones are
                // ignored; with none, the property stays null.
                if (NuclideAnalysis != null)
                {
                    out_AnalysisResults.NuclideAnalysis = Sylenix.N42.NuclideAnalysis.FromXml(NuclideAnalysis);
                }
            }

            return out_AnalysisResults;
        }
    }
}
