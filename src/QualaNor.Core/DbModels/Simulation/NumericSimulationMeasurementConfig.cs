/*
 * Holds the simulation setting for a numeric measurement. GetRandom picks a value uniformly
 * between MinimumValue and MaximumValue. Step adds a random amount between MinimumStep and
 * MaximumStep and clamps the result to that value range. Copy goes through UpdateProperties, which
 * copies all five numbers before calling the base.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Simulation;

[JSViewModel]
public class NumericSimulationMeasurementConfig : SimulationMeasurementConfig
{
    public double Value { get; set; }

    public double MinimumValue { get; set; }

    public double MaximumValue { get; set; }

    public double MinimumStep { get; set; }

    public double MaximumStep { get; set; }

    public override bool CanRandomize => true;
    public override bool CanStep => true;

    public override NumericSimulationMeasurementConfig Copy()
    {
        var copy = new NumericSimulationMeasurementConfig();
        copy.UpdateProperties(this);

        return copy;
    }

    public override void UpdateProperties(SimulationMeasurementConfig other)
    {
        if(other is NumericSimulationMeasurementConfig config)
        {
            Value = config.Value;
            MinimumValue = config.MinimumValue;
            MaximumValue = config.MaximumValue;
            MinimumStep = config.MinimumStep;
            MaximumStep = config.MaximumStep;
        }

        base.UpdateProperties(other);
    }

    public override object GetValue()
    {
        return Value;
    }

    public override void GetRandom()
    {
        var random = new Random();
        // For example, with a range of 10 to 20 and NextDouble of 0.25, the value is 12.5.
        var randomValue = random.NextDouble() * (MaximumValue - MinimumValue) + MinimumValue;

        Value = randomValue;
    }

    public override void Step()
    {
        var random = new Random();
        // The step has the sign of the step range. With both bounds positive, Value only rises
        // until it is held at MaximumValue.
        var randomValue = random.NextDouble() * (MaximumStep - MinimumStep) + MinimumStep;

        var newValue = Value + randomValue;

        // For example, with Value 9, a step of 2.5 and MaximumValue 10, 11.5 is clamped to 10.
        newValue = newValue > MaximumValue ? MaximumValue : newValue;
        newValue = newValue < MinimumValue ? MinimumValue : newValue;

        Value = newValue;
    }
}
