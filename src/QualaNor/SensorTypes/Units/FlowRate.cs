/*
 * Defines flow-rate units around a stored value in litres per second, while the default display
 * unit is cubic centimetres per second. Each static property builds a new Unit whose
 * FromStorageUnit turns stored L/s into that unit and whose ToStorageUnit reverses it.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
  public class FlowRate : IUnitType<FlowRate>
  {
    public Unit<FlowRate> StorageUnit => LitresPerSecond;

    public Unit<FlowRate> DefaultDisplayUnit => CubicCentimetresPerSecond;

    public static Unit<FlowRate> LitresPerSecond
    {
      get
      {
        return new Unit<FlowRate>
        {
          Name = "Litres per second",
          DisplayName = LocalizedText.FlowRate_Litres_per_Second_DisplayName,
          FromStorageUnit = (l) => l,
          ToStorageUnit = (l) => l,
          Precision = 1
        };
      }
    }

    /// <summary>
    /// A stored 0.5 L/s reads as 30 L/min.
    /// </summary>
    public static Unit<FlowRate> LitresPerMinute
    {
      get
      {
        return new Unit<FlowRate>
        {
          Name = "Litres per minute",
          DisplayName = LocalizedText.FlowRate_Litres_per_Minute_DisplayName,
          FromStorageUnit = (l) => l * 60,
          ToStorageUnit = (l) => l / 60,
          Precision = 1
        };
      }
    }

    /// <summary>
    /// Uses a factor of 1000: a stored 0.5 L/s reads as 500 cm³/s, and 500 stores back as 0.5.
    /// </summary>
    public static Unit<FlowRate> CubicCentimetresPerSecond
    {
      get
      {
        return new Unit<FlowRate>
        {
          Name = "Cubic Centimetres per second",
          DisplayName = LocalizedText.FlowRate_CubicCentimetres_per_Second_DisplayName,
          FromStorageUnit = (l) => l * 1000,
          ToStorageUnit = (v) => v / 1000,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// Divides by 1000: a stored 0.5 L/s reads as 0.0005 m³/s.
    /// </summary>
    public static Unit<FlowRate> CubicMetresPerSecond
    {
      get
      {
        return new Unit<FlowRate>
        {
          Name = "Cubic Metres per second",
          DisplayName = LocalizedText.FlowRate_CubicMetres_per_Second_DisplayName,
          FromStorageUnit = (l) => l / 1000,
          ToStorageUnit= (v) => v * 1000,
          Precision = 2
        };
      }
    }

    /// <summary>
    /// Multiplies by 3.6, which is 3600 seconds over 1000 litres per cubic metre: a stored 0.5 L/s
    /// reads as 1.8 m³/h.
    /// </summary>
    public static Unit<FlowRate> CubicMetresPerHour
    {
      get
      {
        return new Unit<FlowRate>
        {
          Name = "Cubic metres per hour",
          DisplayName = LocalizedText.FlowRate_CubicMetres_per_Hour_DisplayName,
          FromStorageUnit = (l) => l * 3.6,
          ToStorageUnit= (v) => v / 3.6,
          Precision = 2
        };
      }
    }

    /// <summary>
    /// Converts to litres per minute first, then divides by 28.316846592: a stored 0.5 L/s is 30
    /// L/min, which reads as about 1.06 ft³/min.
    /// </summary>
    public static Unit<FlowRate> CubicFeetPerMinute
    {
      get
      {
        return new Unit<FlowRate>
        {
          Name = "Cubic feet per minute",
          DisplayName = LocalizedText.FlowRate_CubicFeet_per_Minute_DisplayName,
          FromStorageUnit = (l) => l * 60 / 28.316846592,
          ToStorageUnit = (v) => v * 28.316846592 / 60,
          Precision = 1
        };
      }
    }

    /// <summary>
    /// Lists all six units, but not in declaration order, because LitresPerMinute comes after
    /// CubicMetresPerSecond.
    /// </summary>
    public static Unit<FlowRate>[] Units
    {
      get
      {
        return new[]
        {
          LitresPerSecond,
          CubicCentimetresPerSecond,
          CubicMetresPerSecond,
          LitresPerMinute,
          CubicMetresPerHour,
          CubicFeetPerMinute
        };
      }
    }
  }
}
