using System;
using System.Collections.Concurrent;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.SensorTypes.Epd
{
    /// <summary>
    /// Adds device settings for the Mk2 on top of the EPD defaults, which are inherited through the
    /// base constructor. The ranges in the member comments are not enforced here: any value in the
    /// type's range can be set and serialized. Time settings mix units. CountDownTime and the
    /// interval and timeout fields are plain seconds or minutes, ReturnForReadTime and
    /// RandomiseWindow are TimeSpan, and ChirpRate is a double in hours. Check the unit of each
    /// field before converting. MaxTransmitIntervalCount is a count rather than a time, despite
    /// being described as an interval.
    /// </summary>
    [JSViewModel]
    public class Mk2EpdSettings : EpdSettings
    {
        
        /// <summary>  
		/// MK 2 Only
		/// Count down time in seconds, 0 means no count down. Counts to 0 then
		/// resumes normal measurements (value rounded to 30s boundary)
		/// </summary>
        public ushort CountDownTime { get; set; }

        /// <summary>
        /// MK 2 Only
        /// Time from pod being retrieved before instrument prompts to 
        /// return for read in RDTools (valid values 10 - 240 mins, inclusive
        /// </summary>
        public TimeSpan ReturnForReadTime { get; set; }

        /// <summary>
        /// MK 2 Only
        /// Chirp interval, indicates that the user should return for a read in RDTools (valid values 12 - 36Hrs)
        /// </summary>
        public Double ChirpRate { get; set; }

        /// <summary>
        /// MK 2 Only
        /// Used telecascade baud rate
        /// </summary>
        public Mk2BaudRate TeleBaudRate { get; set; }

        /// <summary>
        /// MK 2 Only
        /// How often, in minutes, the instrument will perform a self test (valid values 10 - 1440).
        /// </summary>
        public int SelfTestIntervalMinutes { get; set; }

        /// <summary>
        /// MK 2 Only
        /// How often, in minutes, the instrument will perform a battery load test (valid values 10 - 1440)
        /// </summary>
        public int BatteryLoadtestIntervalMinutes { get; set; }

        /// <summary>
        /// The general control word is a bit set that controls various instrument
        /// functions. <see cref="Mk2GeneralControl"/>
        /// </summary>
        public Mk2GeneralControl GeneralControl { get; set; }

        /// <summary>
        /// MK 2 Only
        /// Comms timeout for serial comms. I.e. How long to wait for a response to a command after a command has been sent, in seconds. (Valid values 0 - 10)
        /// </summary>
        public int CommsTimeoutSeconds { get; set; }

        /// <summary>
        /// The time duration inhibit a new measurement sequence should be postponed
        /// for, after a command is received via serial port
        /// </summary>
        public int InhibitTimeoutSeconds { get; set; }

        /// <summary>
        /// The minimum time interval between transmits to the dosimetry index.
        /// </summary>
        public int MinTransmitIntervalSeconds { get; set; }

        /// <summary>
        /// The maximum transmit interval to the dosimetry index
        /// </summary>
        public int MaxTransmitIntervalCount { get; set; }

        /// <summary>
        /// The time interval over which transmits to the dosimetry destination
        /// are randomised.
        /// </summary>
        public TimeSpan RandomiseWindow { get; set; }

        /// <summary>
        /// The minimum change in dose needed to trigger a transmission to the dosimetry
        /// index
        /// </summary>
        public double DoseIncThresh { get; set; }

      
    }
}
