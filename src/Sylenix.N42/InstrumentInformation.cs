/*
 * Reads descriptive instrument fields from same-named child elements of an XML element. Five text
 * values are read through N42XmlHelper.GetInnerText, and the instrument type and mode through
 * N42XmlHelper.GetEnum. A null element yields null.
 */
using System.Xml;

namespace Sylenix.N42
{
    public class InstrumentInformation
    {
        public string InstrumentID { get; set; }
        public InstrumentMode InstrumentMode { get; set; }
        public string InstrumentModel { get; set; }
        public InstrumentType InstrumentType { get; set; }
        public string InstrumentVersion { get; set; }
        public string Manufacturer { get; set; }
        public string ProbeType { get; set; }
        public XmlElement QualityControl { get; set; }
        public static InstrumentInformation FromXml(XmlElement xml)
        {
            InstrumentInformation out_InstrumentInformation = null;

            if (xml != null)
            {
                // Every field is read by its own element name in a single object initializer, and
                // no field depends on another.
                out_InstrumentInformation = new InstrumentInformation()
                {
                    InstrumentType = N42XmlHelper.GetEnum<InstrumentType>(xml, "InstrumentType"),
                    Manufacturer = N42XmlHelper.GetInnerText(xml, "Manufacturer"),
                    InstrumentModel = N42XmlHelper.GetInnerText(xml, "InstrumentModel"),
                    InstrumentVersion = N42XmlHelper.GetInnerText(xml, "InstrumentVersion"),
                    InstrumentID = N42XmlHelper.GetInnerText(xml, "InstrumentID"),
                    ProbeType = N42XmlHelper.GetInnerText(xml, "ProbeType"),
                    InstrumentMode = N42XmlHelper.GetEnum<InstrumentMode>(xml, "InstrumentMode"),
                };
            }

            return out_InstrumentInformation;
        }
    }
}
