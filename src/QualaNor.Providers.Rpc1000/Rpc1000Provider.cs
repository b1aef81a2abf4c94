/*
 * Adapts the Ams4 provider to the RPC-1000 by overriding its names, the sensor type it reports and
 * the measurement object it creates.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.Rpc1000;
using System.Linq;

namespace QualaNor.Providers.Rpc1000;

public class Rpc1000Provider : Ams4.Ams4Provider
{
    public override string Name
    {
        get
        {
            return "Rpc1000";
        }
    }

    public override string DisplayName
    {
        get
        {
            return "RPC-1000";
        }
    }

    protected override SensorType SensorType
    {
        get
        {
            // Single throws unless exactly one listed sensor type measures Rpc1000Measurement;
            // each get builds a new Rpc1000SensorType.
            return new Rpc1000SensorType().SensorTypes.Single(m => m.MeasurementType == typeof(Rpc1000Measurement));
        }
    }

    protected override Ams4Measurement CreateMeasurement()
    {
        return new Rpc1000Measurement();
    }
}
