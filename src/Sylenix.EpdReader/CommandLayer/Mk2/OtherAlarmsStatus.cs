/*
 * Eight single-bit values in one byte, covering latched rate alarms and battery and radio
 * conditions. Without [Flags], combined values format as numbers.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2
{
    public enum OtherAlarmsStatus : byte
    {
        Hp10Rate1Latched = 0x01,
        Hp10Rate2Latched = 0x02,
        Hp07RateLatched = 0x04,
        ReturnForRead = 0x08,
        BatteryLow = 0x10,
        RadioBatLow = 0x20,
        RadioCarrier = 0x40,
        LowVoltsBatFitted = 0x80
    }
}
