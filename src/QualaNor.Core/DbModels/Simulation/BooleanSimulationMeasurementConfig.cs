/*
 * Holds the simulation setting for a boolean measurement. It can be randomized but not stepped, so
 * Step throws NotSupportedException. Copy builds a fresh instance and fills it through
 * UpdateProperties, which copies Value before calling the base.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.DbModels.Simulation;

[JSViewModel]
public class BooleanSimulationMeasurementConfig : SimulationMeasurementConfig
{
    public bool Value { get; set; }

    public override bool CanRandomize => true;

    public override bool CanStep => false;

    public override void UpdateProperties(SimulationMeasurementConfig other)
    {
        if(other is BooleanSimulationMeasurementConfig config)
        {
            Value = config.Value;
        }

        base.UpdateProperties(other);
    }

    public override BooleanSimulationMeasurementConfig Copy()
    {
        var copy = new BooleanSimulationMeasurementConfig();
        copy.UpdateProperties(this);

        return copy;
    }

    public override object GetValue()
    {
        return Value;
    }

    public override void Step()
    {
        throw new NotSupportedException();
    }

    public override void GetRandom()
    {
        var random = new Random();
        // Next(2) returns 0 or 1, so each call is an even coin flip between false and true.
        var value = random.Next(2);

        Value = value == 1;
    }
}
