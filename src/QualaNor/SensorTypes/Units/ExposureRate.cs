/*
 * Defines exposure-rate units that are stored in microroentgens per hour but shown by default in
 * microcoulombs per kilogram per hour. Because of this, default display values pass through a
 * division by COULOMB_PER_KG_HOUR_MULTIPLIER. Each property returns a new Unit built from a pair
 * of conversion lambdas.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
  public class ExposureRate : IUnitType<ExposureRate>
  {
    /// <summary>
    /// Dividing stored μR/h by this value gives μC/kg/h, and dividing by this value times 1000
    /// gives mC/kg/h.
    /// </summary>
    private const double COULOMB_PER_KG_HOUR_MULTIPLIER = 3875.9689922481;

    public Unit<ExposureRate> StorageUnit => Microroentgen_h;

    public Unit<ExposureRate> DefaultDisplayUnit => Microcoulomb_kilogram_h;

    /// <summary>
    /// A stored 1500 μR/h reads as 1.5 mR/h.
    /// </summary>
    public static Unit<ExposureRate> Milliroentgen_h
    {
      get
      {
        return new Unit<ExposureRate>
        {
          Name = "Milliroentgen per hour",
          DisplayName = LocalizedText.ExposureRate_MilliroentgenPerHour_DisplayName,
          FromStorageUnit = (μRh) => μRh * 0.001,
          ToStorageUnit = (mRh) => mRh / 0.001,
          Precision = 2
        };
      }
    }

    public static Unit<ExposureRate> Microroentgen_h
    {
      get
      {
        return new Unit<ExposureRate>
        {
          Name = "Microroentgen per hour",
          DisplayName = LocalizedText.ExposureRate_MicroroentgenPerHour_DisplayName,
          FromStorageUnit = (μRh) => μRh,
          ToStorageUnit = (μRh) => μRh,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// A stored 3875.9689922481 μR/h reads as 0.001 mC/kg/h, because the divisor is the multiplier
    /// times 1000.
    /// </summary>
    public static Unit<ExposureRate> Millicoulomb_kilogram_h
    {
      get
      {
        return new Unit<ExposureRate>
        {
          Name = "Millicoulomb per kilogram per hour",
          DisplayName = LocalizedText.ExposureRate_MillicoulombPerKilogramPerHour_DisplayName,
          FromStorageUnit = (μRh) => μRh / (COULOMB_PER_KG_HOUR_MULTIPLIER * 1000),
          ToStorageUnit = (mCKgHour) => mCKgHour * COULOMB_PER_KG_HOUR_MULTIPLIER * 1000,
          Precision = 3
        };
      }
    }

    /// <summary>
    /// The same stored 3875.9689922481 μR/h reads as 1 μC/kg/h, and 2 μC/kg/h stores as about
    /// 7751.94 μR/h.
    /// </summary>
    public static Unit<ExposureRate> Microcoulomb_kilogram_h
    {
      get
      {
        return new Unit<ExposureRate>
        {
          Name = "Microcoulomb per kilogram per hour",
          DisplayName = LocalizedText.ExposureRate_MicrocoulombPerKilogramPerHour_DisplayName,
          FromStorageUnit = (μRh) => μRh / (COULOMB_PER_KG_HOUR_MULTIPLIER),
          ToStorageUnit = (μCKgHour) => μCKgHour * COULOMB_PER_KG_HOUR_MULTIPLIER,
          Precision = 2
        };
      }
    }

    public static Unit<ExposureRate>[] Units
    {
      get
      {
        return new[]
        {
          Milliroentgen_h,
          Microroentgen_h,
          Millicoulomb_kilogram_h,
          Microcoulomb_kilogram_h
        };
      }
    }
  }
}
