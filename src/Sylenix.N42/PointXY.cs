/*
 * Holds one X/Y coordinate pair, read from X and Y child elements, where a missing or empty child
 * gives 0 and a null element gives a null point.
 */
using System.Xml;

namespace Sylenix.N42
{
    public class PointXY
    {
        public PointXY()
        {
        }

        public PointXY(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static PointXY FromXml(XmlElement xml)
        {
            PointXY point = null;
            if (xml != null)
            {
                point = new PointXY
                {                    
                    X = N42XmlHelper.GetDouble(xml, @"X"),
                    Y = N42XmlHelper.GetDouble(xml, @"Y")
                };
            }

            return point;
        }
    }
}
