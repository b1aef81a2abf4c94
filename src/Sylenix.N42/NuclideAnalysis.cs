/*
 * Parses an analysis block into algorithm details, a remark and a list of nuclides built by
 * Nuclide.FromXml from each direct Nuclide child in document order; a null element returns null.
 */
using System.Collections.Generic;
using System.Xml;

namespace Sylenix.N42
{
    public class NuclideAnalysis
    {
        #region Private Fields

        private ActivityUnits ActivityUnits { get; set; }

        #endregion Private Fields

        public string AlgorithmDescription { get; set; }

        public string AlgorithmVersion { get; set; }

        public List<Nuclide> Nuclides { get; set; }

        public string Remark { get; set; }

        public static NuclideAnalysis FromXml(XmlElement xml)
        {
            NuclideAnalysis nuclideAnalysis = null;
            if (xml != null)
            {
                nuclideAnalysis = new NuclideAnalysis();

                ActivityUnits count;
                // TryParse here is case-sensitive; when the attribute is missing or not a member
                // name, the property keeps its default, mBq.
                if (System.Enum.TryParse(xml.GetAttribute("ActivityUnits"), out count))
                {
                    nuclideAnalysis.ActivityUnits = count;
                }

                nuclideAnalysis.AlgorithmDescription = N42XmlHelper.GetInnerText(xml, @"AlgorithmDescription");
                nuclideAnalysis.AlgorithmVersion = N42XmlHelper.GetInnerText(xml, @"AlgorithmVersion");
                nuclideAnalysis.Remark = N42XmlHelper.GetInnerText(xml, @"Remark");

                // The list is created before the loop so it is empty, not null, when no Nuclide
                // children exist.
                nuclideAnalysis.Nuclides = new List<Nuclide>();
                foreach (XmlElement element in xml.GetChildNodesByTagName("Nuclide"))
                {
                    nuclideAnalysis.Nuclides.Add(Nuclide.FromXml(element));
                }
            }

            return nuclideAnalysis;
        }
    }
}
