/*
 * Parses a detector data element. The start time, real time, occupancy flags and alarm summary
 * come from N42XmlHelper readers, and an optional Speed child is parsed. Each DetectorMeasurement
 * child becomes one parsed measurement. A null element yields null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Sylenix.N42
{
    public class DetectorData
    {
        public List<string> AlarmDescriptions { get; set; }
        public bool AlarmSummary { get; set; }
        public List<DetectorMeasurement> DetectorMeasurements { get; set; }
        public IEnumerable<bool> Occupied { get; set; }
        public TimeSpan SampleRealTime { get; set; }
        public Speed Speed { get; set; }
        public DateTime StartTime { get; set; }
        public static DetectorData FromXml(XmlElement xml)
        {
            DetectorData out_DetectorData = null;

            if (xml != null)
            {
                out_DetectorData = new DetectorData()
                {
                    StartTime = N42XmlHelper.GetDateTime(xml, "StartTime"),
                    SampleRealTime = N42XmlHelper.GetDuration(xml, "SampleRealTime"),
                    Occupied = N42XmlHelper.GetBoolList(xml, "Occupied"),
                };

                // Only the first Speed child is used; without one, Speed stays null.
                var speed = xml["Speed"];
                if (speed != null)
                {
                    out_DetectorData.Speed = Speed.FromXml(speed);
                }

                out_DetectorData.AlarmSummary = N42XmlHelper.GetBool(xml, "AlarmSummary");

                // Each AlarmDescription child contributes its InnerText, which joins the text of
                // all its descendants; the list is empty when there are none.
                out_DetectorData.AlarmDescriptions = new List<string>();
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName(xml, "AlarmDescription"))
                {
                    out_DetectorData.AlarmDescriptions.Add(el.InnerText);
                }

                // Measurements keep document order, and the list is created even when empty.
                out_DetectorData.DetectorMeasurements = new List<DetectorMeasurement>();
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName(xml, "DetectorMeasurement"))
                {
                    out_DetectorData.DetectorMeasurements.Add(DetectorMeasurement.FromXml(el));
                }
            }

            return out_DetectorData;
        }
    }
}
