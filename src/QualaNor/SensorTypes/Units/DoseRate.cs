/*
 * Defines dose-rate units against a stored value in microsieverts per hour, which is also the
 * default display unit. Each unit is a fresh Unit object whose FromStorageUnit maps the stored
 * μSv/h value into that unit and whose ToStorageUnit reverses it. Units lists seven of the ten
 * declared units, so HundredthsOfMicrosievert_h, MicroRoentgen_h and Roentgen_h can only be
 * reached through their own properties.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
  public class DoseRate : IUnitType<DoseRate>
  {
    public Unit<DoseRate> StorageUnit => Microsievert_h;

    public Unit<DoseRate> DefaultDisplayUnit => Microsievert_h;

    /// <summary>
    /// A stored 2 μSv/h reads as 0.2 mrem/h, and 0.2 divided by 0.1 stores back as 2.
    /// </summary>
    public static Unit<DoseRate> Millirem_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Millirem per hour",
          DisplayName = LocalizedText.DoseRate_MilliremPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh * 0.1,
          ToStorageUnit = (mremh) => mremh / 0.1,
          Precision = 2
        };
      }
    }

    /// <summary>
    /// Uses the same factor of 100 as HundredthsOfMicrosievert_h and MicroRoentgen_h: a stored 2
    /// μSv/h reads as 200.
    /// </summary>
    public static Unit<DoseRate> Microrem_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Microrem per hour",
          DisplayName = LocalizedText.DoseRate_MicroremPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh * 100,
          ToStorageUnit = (μRh) => μRh / 100,
          Precision = 0
        };
      }
    }

    public static Unit<DoseRate> Millisievert_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Millisievert per hour",
          DisplayName = LocalizedText.DoseRate_MillisievertPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh * 0.001,
          ToStorageUnit = (mSvh) => mSvh / 0.001,
          Precision = 3
        };
      }
    }

    /// <summary>
    /// Shares the microsievert-per-hour display name with Microsievert_h, but its numbers are 100
    /// times larger: a stored 2 μSv/h reads as 200. It is not listed in Units.
    /// </summary>
    public static Unit<DoseRate> HundredthsOfMicrosievert_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Hundredths of Microsievert per hour",
          DisplayName = LocalizedText.DoseRate_MicrosievertPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh * 100,
          ToStorageUnit = (μSvh) => μSvh / 100,
          Precision = 1
        };
      }
    }

    public static Unit<DoseRate> Microsievert_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Microsievert per hour",
          DisplayName = LocalizedText.DoseRate_MicrosievertPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh,
          ToStorageUnit = (μSvh) => μSvh,
          Precision = 1
        };
      }
    }

    /// <summary>
    /// From here down, each unit sets IsDisplayUnit to false, and these are the only units in this
    /// file that set it. A stored 2,000,000 μSv/h reads as 2 Sv/h.
    /// </summary>
    public static Unit<DoseRate> Sievert_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Sievert per hour",
          DisplayName = LocalizedText.DoseRate_SievertPerHour_DisplayName,
          FromStorageUnit = (μSvh) =>  μSvh / 1000000,
          ToStorageUnit = (Sh) =>  Sh * 1000000,
          Precision = 1,
          IsDisplayUnit = false
        };
      }
    }

    /// <summary>
    /// Uses exactly the same factor as Sievert_h, so any stored value gives the same number in Gy/h
    /// as in Sv/h.
    /// </summary>
    public static Unit<DoseRate> Gray_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Gray per hour",
          DisplayName = LocalizedText.DoseRate_GrayPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh / 1000000,
          ToStorageUnit = (Gh) => Gh * 1000000,
          Precision = 1,
          IsDisplayUnit = false
        };
      }
    }

    /// <summary>
    /// Divides by 10,000: a stored 2 μSv/h reads as 0.0002 rem/h, and 1 rem/h stores as 10,000
    /// μSv/h.
    /// </summary>
    public static Unit<DoseRate> Rem_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Rem per hour",
          DisplayName = LocalizedText.DoseRate_RemPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh / 10000,
          ToStorageUnit = (remh) => remh * 10000,
          Precision = 1,
          IsDisplayUnit = false
        };
      }
    }

    /// <summary>
    /// Multiplies by 100, the same factor as Microrem_h, and uses the exposure-rate display text.
    /// It is not listed in Units.
    /// </summary>
    public static Unit<DoseRate> MicroRoentgen_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Microroentgen per hour",
          DisplayName = LocalizedText.ExposureRate_MicroroentgenPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh * 100,
          ToStorageUnit = (Rh) => Rh / 100,
          Precision = 1,
          IsDisplayUnit = false
        };
      }
    }

    /// <summary>
    /// Uses the same 10,000 factor as Rem_h, and it is not listed in Units.
    /// </summary>
    public static Unit<DoseRate> Roentgen_h
    {
      get
      {
        return new Unit<DoseRate>
        {
          Name = "Roentgen per hour",
          DisplayName = LocalizedText.DoseRate_RoentgenPerHour_DisplayName,
          FromStorageUnit = (μSvh) => μSvh / 10000,
          ToStorageUnit = (Rh) => Rh * 10000,
          Precision = 1,
          IsDisplayUnit = false
        };
      }
    }

    /// <summary>
    /// Builds a new array on every read. It includes Sievert_h, Gray_h and Rem_h even though they
    /// set IsDisplayUnit to false.
    /// </summary>
    public static Unit<DoseRate>[] Units
    {
      get
      {
        return new[]
        {
          Millirem_h,
          Microrem_h,
          Millisievert_h,
          Microsievert_h,
          Sievert_h,
          Gray_h,
          Rem_h
        };
      }
    }
  }
}
