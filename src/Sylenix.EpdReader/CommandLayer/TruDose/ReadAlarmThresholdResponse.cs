/*
 * Plain holder for six dose and rate alarm thresholds as doubles; it has no FieldOrder attributes,
 * so it defines no wire layout of its own.
 */
using BinarySerialization;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadAlarmThresholdResponse : CommandDataResponse
    {

        public double Hp10DoseAlarm { get; set; }
        public double Hp10RateOnAlarm { get; set; }
        public double Hp10RateOffAlarm { get; set; }
        public double Hp07DoseAlarm { get; set; }
        public double Hp07RateOnAlarm { get; set; }
        public double Hp07RateOffAlarm { get; set; }
    }
}
