/*
 * Reads a speed element whose text holds whitespace-separated numbers, plus a Units attribute
 * parsed case-sensitively that falls back to kph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    public class Speed
    {
        #region Private Fields

        private SpeedUnits Units { get; set; }

        #endregion Private Fields

        public List<double> Value { get; set; }

        public static Speed FromXml(XmlElement xml)
        {
            Speed spectrumSpeed = null;
            if (xml != null)
            {
                spectrumSpeed = new Speed();
                SpeedUnits speed;
                if (System.Enum.TryParse(xml.GetAttribute(@"Units"), out speed))
                {
                    spectrumSpeed.Units = speed;
                }
                // ToList parses every value now, so bad numeric text throws inside FromXml.
                spectrumSpeed.Value = N42XmlHelper.GetData(xml).ToList();
            }

            return spectrumSpeed;
        }
    }
}
