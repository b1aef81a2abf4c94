/*
 * Keeps the latest measurements in a queue guarded by one lock. AddMeasurement appends a
 * measurement, drops the oldest beyond capacity, then raises MeasurementAdded outside the lock,
 * while GetMeasurements returns an array copy.
 */
namespace Sylenix.Extensions;

using QualaNor.Providers;
using Sylenix.CS.EventArguments;

/// <summary>
/// The most recent measurements, oldest first, up to a fixed number.
/// </summary>
public class MeasurementHistory
{
    private readonly Queue<Measurement> measurements = new();
    private readonly int capacity;

    public MeasurementHistory(int capacity = 60)
    {
        this.capacity = capacity;
    }

    public event EventHandler<EventArgs<Measurement>> MeasurementAdded;

    public void AddMeasurement(Measurement measurement)
    {
        lock (measurements)
        {
            measurements.Enqueue(measurement);
            // With capacity 60, the 61st add drops the oldest measurement; a capacity of zero or
            // below keeps nothing.
            while (measurements.Count > capacity)
                measurements.Dequeue();
        }
        MeasurementAdded?.Invoke(this, new EventArgs<Measurement>(measurement));
    }

    public IReadOnlyList<Measurement> GetMeasurements()
    {
        lock (measurements)
            return measurements.ToArray();
    }
}
