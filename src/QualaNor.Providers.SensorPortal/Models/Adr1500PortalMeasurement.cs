using BinarySerialization;

namespace QualaNor.Providers.SensorPortal.Models
{
    public class Adr1500PortalMeasurement : IPortalMeasurement
    {
        [FieldOrder(0)]
        public byte Status { get; set; }
        [FieldOrder(1)]
        public float Concentration { get; set; }
        [FieldOrder(2)]
        public sbyte Temperature { get; set; }
        [FieldOrder(3)]
        public byte RelativeHumidity { get; set; }
        [FieldOrder(4)]
        public short Pressure { get; set; }
        [FieldOrder(5)]
        public float FlowRate { get; set; }
        [FieldOrder(6)]
        public float PumpVoltage { get; set; }
        [FieldOrder(7)]
        public float BatteryVoltage { get; set; }
        [FieldOrder(8)]
        public byte SettingAlarmType { get; set; }
        [FieldOrder(9)]
        public float SettingAlarmLevel { get; set; }
        [FieldOrder(10)]
        public float SettingFlowRate { get; set; }
        [FieldOrder(11)]
        public float SettingCalFactor { get; set; }
        [FieldOrder(12)]
        public byte SettingInlet { get; set; }
        [FieldOrder(13)]
        public byte SettingRHCorrect { get; set; }
    }
}
