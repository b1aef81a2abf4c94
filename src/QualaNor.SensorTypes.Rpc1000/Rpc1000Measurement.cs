/*
 * A measurement class that inherits Ams4Measurement unchanged, adding only a parameterless
 * constructor.
 */
using QualaNor.SensorTypes.Ams4;

namespace QualaNor.SensorTypes.Rpc1000 {
    public class Rpc1000Measurement : Ams4Measurement {
        public Rpc1000Measurement() : base() { }
    }
}
