/*
 * Parses an XML element into a list of points, one per PointXY child, plus the raw X and Y
 * attribute strings. A null element yields null.
 */
using System.Xml;
using System.Collections.Generic;

namespace Sylenix.N42
{
    public class ArrayXY
    {
        // Attributes
        string X { get; set; }
        string Y { get; set; }
        // Elements
        public List<PointXY> PointXY { get; set; }
        public static ArrayXY FromXml(XmlElement xml)
        {
            ArrayXY out_ArrayXY = null;

            if (xml != null)
            {
                out_ArrayXY = new ArrayXY()
                {
                    X = xml.GetAttribute("X"),
                    Y = xml.GetAttribute("Y"),
                    PointXY = new List<PointXY>()
                };

                // Points are added in document order; with no PointXY children the list is empty
                // rather than null.
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName(xml, "PointXY"))
                {
                    out_ArrayXY.PointXY.Add(Sylenix.N42.PointXY.FromXml(el));
                }
            }

            return out_ArrayXY;
        }
    }
}
