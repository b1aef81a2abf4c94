namespace QualaNor.SensorTypes.Interlock
{
  using System;

  using QualaNor.SensorTypes;

  /// <summary>
  /// The registration for SensorTypes.Interlock.
  /// This SensorType allows for the registration and implementation
  /// of a digital Interlock sensor.
  /// </summary>
  public class InterlockSensorType : SensorTypeRegistration
  {
    private readonly SensorType[] sensorTypes;

    /// <summary>
    /// Gets the list of SensorTypes defined by this SensorType
    /// </summary>
    public override SensorType[] SensorTypes
    {
      get { return this.sensorTypes; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InterlockSensorType"/> class.
    /// </summary>

    public InterlockSensorType()
    {
      // Built once per instance; the SensorTypes getter hands out this same array every call.
      this.sensorTypes = new[]
      {
        new SensorType
        {
          // This ID identifies the sensor type to the platform, so changing it makes the platform
          // treat it as a different type from any already registered.
          ID = new Guid("14838DAB-33A3-4128-82F9-85B376A62E4A"),
          Name = "Interlock",
          DisplayName = "Interlock",
          MeasurementType = typeof(InterlockMeasurement),
          Type = typeof(InterlockSensorType)
        }
      };
    }
  }
}
