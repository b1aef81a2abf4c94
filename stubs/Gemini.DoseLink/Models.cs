// Stand-in for Gemini.DoseLink.Shared.Models: the partner's data classes, with the properties the DoseLink report data reads.
using System;

namespace Gemini.DoseLink.Shared.Models
{
    public class CalibrationSession
    {
        public DateTimeOffset DateStarted { get; set; }
        public DateTimeOffset DateCompleted { get; set; }
        public bool? PassOrFail { get; set; }
        public SensorDbEntity SensorDbEntity { get; set; }
    }

    public class SensorDbEntity
    {
        public string SerialNo { get; set; }
        public string DosimeterType { get; set; }
    }
}
