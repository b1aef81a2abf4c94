/*
 * Parses an XML string and returns its root element only when the root has the requested name,
 * otherwise null; a null string also gives null.
 */
using System.Xml;

namespace Sylenix.N42
{
    internal static class XmlLoader
    {
        public static XmlElement LoadElement(string xml, string elementName)
        {
            XmlElement element = null;
            if (xml != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                element = doc[elementName];
            }

            return element;
        }
    }
}
