using System;

namespace QualaNor.SensorTypes.Dmc;

/// <summary>
/// Bits 4, 8, 11 to 13, 16, 18, 20, 22 and 23 have no name; a value holding them still reads as
/// faulted through IsFaulted.
/// </summary>
[Flags]
public enum ErrorStatus
{
   /// <summary>
   /// There are no integrity errors
   /// </summary>
   None = 0x00,

   /// <summary>
   /// The factory data is invalid
   /// </summary>
   IntegrityFault1 = 1 << 0,

   /// <summary>
   /// There is a Random Access Memory (RAM) fault
   /// </summary>
   RamMemoryFault = 1 << 1,

   /// <summary>
   /// There is a memory fault
   /// </summary>
   EpromMemoryFault = 1 << 2,

   /// <summary>
   /// The non-volatile parameters report checksum is invalid
   /// </summary>
   IntegrityFault2Parameters = 1 << 3,

   /// <summary>
   /// The host has reinitialized config, so its settings should be overwritten
   /// </summary>
   Restart = 1 << 5,

   /// <summary>
   /// The indication for high power state system errors. In order:
   /// a reset has occurred
   /// the histogram integrity checksum is incorrect
   /// the non-volatile parameters report checksum is incorrect
   /// the factory data is incorrect
   /// </summary>
   IntegrityFault3 = 1 << 6,

   /// <summary>
   /// The non-volatile parameters report checksum is incorrect
   /// </summary>
   IntegrityFault2Detector = 1 << 7,

   /// <summary>
   /// The histogram data is incomplete or corrupt.
   /// </summary>
   HistogramFault = 1 << 9,

   /// <summary>
   /// The battery is extremely low.
   /// </summary>
   LowBattery = 1 << 10,

   /// <summary>
   /// The frequency for the buzzer has not been calibrated.
   /// </summary>
   BuzzerFrequencyFault = 1 << 14,

   /// <summary>
   /// The detector channel measurement is invalid. Possibly weak internal source.
   /// </summary>
   InternalDetectorPulseError = 1 << 15,

   /// <summary>
   /// The unit reports an integration time histogram overrun. This only
   /// applies to units that have integration time measurements.
   /// </summary>
   HistogramOverrun = 1 << 17,

   /// <summary>
   /// The battery was disconnected during operation.
   /// </summary>
   BatteryLost = 1 << 19,

   /// <summary>
   /// The detector response is outside of limits. Possibly missing internal source
   /// </summary>
   InternalDetectorFault = 1 << 21,

   /// <summary>
   /// The frequency for the buzzer fails.
   /// </summary>
   BuzzerPowerFault = 1 << 24,

   // The names the DMC 2000 status conversion uses, each on the bit of the condition it sets it from.
   NoError = None,
   BatteryLow = LowBattery,
   MemoryProtectError = InternalDetectorFault,
   UncorrectableMemoryError = IntegrityFault1,
   ErrorFlagRegister = InternalDetectorPulseError,
   DataCorrupted = EpromMemoryFault,
   HistoryCorrupted = HistogramFault
}
