/*
 * Defines count-rate units as pairs of lambdas that convert to and from a stored value in counts
 * per second. Counts per second is both the storage unit and the default display unit. Each static
 * property builds a new Unit on every read, so two reads of the same unit give separate objects.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
  public class CountRate : IUnitType<CountRate>
  {
    public Unit<CountRate> StorageUnit => CountsPerSecond;

    public Unit<CountRate> DefaultDisplayUnit => CountsPerSecond;

    /// <summary>
    /// Multiplies the stored rate by 100, so 1.5 cps becomes 150, and divides by 100 on the way
    /// back; it is not listed in Units.
    /// </summary>
    public static Unit<CountRate> HundredthsOfCountsPerSecond
    {
      get
      {
        return new Unit<CountRate>
        {
          Name = "Hundreths of Counts per second",
          DisplayName = LocalizedText.CountRate_CountsPerSecond_DisplayName,
          FromStorageUnit = (cps) => cps * 100,
          ToStorageUnit = (cps) => cps / 100,
          Precision = 2
        };
      }
    }

    /// <summary>
    /// This unit does not appear in Units, and it reuses the counts-per-minute display name.
    /// Example: 1 cps stored is 60 cpm, which is 600 in this unit.
    /// </summary>
    public static Unit<CountRate> TenthsOfCountsPerMinute
    {
      get
      {
        return new Unit<CountRate>
        {
          Name = "Tenths of counts per minute",
          DisplayName = LocalizedText.CountRate_CountsPerMinute_DisplayName,
          FromStorageUnit = (cps) => cps * 600,
          ToStorageUnit = (tenthCpm) => tenthCpm / 600,
          Precision = 1
        };
      }
    }

    public static Unit<CountRate> CountsPerSecond
    {
      get
      {
        return new Unit<CountRate>
        {
          Name = "Counts per second",
          DisplayName = LocalizedText.CountRate_CountsPerSecond_DisplayName,
          FromStorageUnit = (cps) => cps,
          ToStorageUnit = (cps) => cps,
          Precision = 2
        };
      }
    }

    /// <summary>
    /// Converts with a factor of 60: a stored 1.5 cps reads as 90 cpm, and 90 cpm stores back as
    /// 1.5.
    /// </summary>
    public static Unit<CountRate> CountsPerMinute
    {
      get
      {
        return new Unit<CountRate>
        {
          Name = "Counts per minute",
          DisplayName = LocalizedText.CountRate_CountsPerMinute_DisplayName,
          FromStorageUnit = (cps) => cps * 60,
          ToStorageUnit = (cpm) => cpm / 60,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// Returns a new two-element array holding only counts per second and counts per minute.
    /// </summary>
    public static Unit<CountRate>[] Units
    {
      get
      {
        return new[]
        {
          CountsPerSecond,
          CountsPerMinute
        };
      }
    }
  }
}
