/*
 * Defines dose units around a stored value in microsieverts, which is also the default display
 * unit. Each unit converts by a single factor that FromStorageUnit multiplies in and ToStorageUnit
 * divides back out.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
  public class Dose : IUnitType<Dose>
  {
    public Unit<Dose> StorageUnit => Microsievert;

    public Unit<Dose> DefaultDisplayUnit => Microsievert;

    /// <summary>
    /// Uses 0.1 mrem per μSv: a stored 50 μSv reads as 5 mrem, and 5 mrem divided by 0.1 stores
    /// back as 50 μSv.
    /// </summary>
    public static Unit<Dose> Millirem
    {
      get
      {
        return new Unit<Dose>
        {
          Name = "Millirem",
          DisplayName = LocalizedText.Dose_Millirem_DisplayName,
          FromStorageUnit = (μSv) => μSv * 0.1,
          ToStorageUnit = (mrem) => mrem / 0.1,
          Precision = 1
        };
      }
    }

    /// <summary>
    /// A stored 50 μSv reads as 5000 μrem.
    /// </summary>
    public static Unit<Dose> Microrem
    {
      get
      {
        return new Unit<Dose>
        {
          Name = "Microrem",
          DisplayName = LocalizedText.Dose_Microrem_DisplayName,
          FromStorageUnit = (μSv) => μSv * 100,
          ToStorageUnit = (μSv) => μSv / 100,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// A stored 50 μSv reads as 0.05 mSv through the 0.001 factor.
    /// </summary>
    public static Unit<Dose> Millisievert
    {
      get
      {
        return new Unit<Dose>
        {
          Name = "Millisievert",
          DisplayName = LocalizedText.Dose_Millisievert_DisplayName,
          FromStorageUnit = (μSv) => μSv * 0.001,
          ToStorageUnit = (mSv) => mSv / 0.001,
          Precision = 3
        };
      }
    }

    public static Unit<Dose> Microsievert
    {
      get
      {
        return new Unit<Dose>
        {
          Name = "Microsievert",
          DisplayName = LocalizedText.Dose_Microsievert_DisplayName,
          FromStorageUnit = (μSv) => μSv,
          ToStorageUnit = (μSv) => μSv,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// Returns all four declared units in a new array on each read.
    /// </summary>
    public static Unit<Dose>[] Units
    {
      get
      {
        return new[]
        {
          Millirem,
          Microrem,
          Millisievert,
          Microsievert
        };
      }
    }
  }
}
