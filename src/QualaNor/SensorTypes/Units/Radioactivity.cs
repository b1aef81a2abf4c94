/*
 * Defines radioactivity units around a stored value in becquerels, which is also the default
 * display unit. Each static property returns a new Unit whose conversion lambdas divide or
 * multiply by a fixed factor. The curie-based units compute their factor with Math.Pow on every
 * conversion call.
 */
using System;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
  /// <summary>
  /// Represents the rate of emission of radiation. Implements <see cref="IUnitType{Radioactivity}"/>.
  /// </summary>
  public class Radioactivity : IUnitType<Radioactivity>
  {
    public Unit<Radioactivity> StorageUnit => Bequerel;

    public Unit<Radioactivity> DefaultDisplayUnit => Bequerel;

    /// <summary>
    /// Uses identity conversions, so the stored value is the value shown.
    /// </summary>
    public static Unit<Radioactivity> Bequerel
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Bequerel",
          DisplayName = LocalizedText.Radioactivity_Bequerel_DisplayName,
          FromStorageUnit = (Bq) => Bq,
          ToStorageUnit = (Bq) => Bq,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// A stored 3,700,000 Bq reads as 3700 kBq.
    /// </summary>
    public static Unit<Radioactivity> Kilobequerel
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Kilobequerel",
          DisplayName = LocalizedText.Radioactivity_Kilobequerel_DisplayName,
          FromStorageUnit = (Bq) => Bq / 1000,
          ToStorageUnit = (kBq) => kBq * 1000,
          Precision = 1
        };
      }
    }

    /// <summary>
    /// The same stored 3,700,000 Bq reads as 3.7 MBq.
    /// </summary>
    public static Unit<Radioactivity> Megabequerel
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Megabequerel",
          DisplayName = LocalizedText.Radioactivity_Megabequerel_DisplayName,
          FromStorageUnit = (Bq) => Bq / 1000000,
          ToStorageUnit = (MBq) => MBq * 1000000,
          Precision = 2
        };
      }
    }

    /// <summary>
    /// Divides by 3.7 × 10^10: a stored 3,700,000 Bq reads as 0.0001 Ci, and 1 Ci stores as
    /// 37,000,000,000 Bq.
    /// </summary>
    public static Unit<Radioactivity> Curie
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Curie",
          DisplayName = LocalizedText.Radioactivity_Curie_DisplayName,
          FromStorageUnit = (Bq) => Bq / (3.7 * Math.Pow(10, 10)),
          ToStorageUnit = (Ci) => Ci * (3.7 * Math.Pow(10, 10)),
          Precision = 4
        };
      }
    }

    /// <summary>
    /// Uses a factor of 3.7 × 10^7, a thousandth of the curie factor: a stored 3,700,000 Bq reads
    /// as 0.1 mCi.
    /// </summary>
    public static Unit<Radioactivity> Millicurie
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Millicurie",
          DisplayName = LocalizedText.Radioactivity_Millicurie_DisplayName,
          FromStorageUnit = (Bq) => Bq / (3.7 * Math.Pow(10, 7)),
          ToStorageUnit = (mCi) => mCi * (3.7 * Math.Pow(10, 7)),
          Precision = 2
        };
      }
    }

    /// <summary>
    /// Uses a factor of 3.7 × 10^4: a stored 3,700,000 Bq reads as 100 μCi.
    /// </summary>
    public static Unit<Radioactivity> Microcurie
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Microcurie",
          DisplayName = LocalizedText.Radioactivity_Microcurie_DisplayName,
          FromStorageUnit = (Bq) => Bq / (3.7 * Math.Pow(10, 4)),
          ToStorageUnit = (uCi) => uCi * (3.7 * Math.Pow(10, 4)),
          Precision = 1
        };
      }
    }

    /// <summary>
    /// Multiplies by 60: a stored 3,700,000 Bq reads as 222,000,000 dpm, and 60 dpm stores as 1 Bq.
    /// </summary>
    public static Unit<Radioactivity> Disintegrations_m
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Disintegrations per minute",
          DisplayName = LocalizedText.Radioactivity_DisintegrationsPerMinute_DisplayName,
          FromStorageUnit = (Bq) => Bq * 60,
          ToStorageUnit = (dpm) => dpm / 60,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// Uses identity conversions, so it yields the same numbers as Bequerel and differs only in
    /// name and display text.
    /// </summary>
    public static Unit<Radioactivity> Disintegrations_s
    {
      get
      {
        return new Unit<Radioactivity>
        {
          Name = "Disintegrations per second",
          DisplayName = LocalizedText.Radioactivity_DisintegrationsPerSecond_DisplayName,
          FromStorageUnit = (Bq) => Bq,
          ToStorageUnit = (dps) => dps,
          Precision = 0
        };
      }
    }

    /// <summary>
    /// Returns all eight declared units in a new array on each read, including both
    /// identity-conversion units.
    /// </summary>
    public static Unit<Radioactivity>[] Units
    {
      get
      {
        return new[]
        {
          Bequerel,
          Kilobequerel,
          Megabequerel,
          Curie,
          Millicurie,
          Microcurie,
          Disintegrations_m,
          Disintegrations_s
        };
      }
    }
  }
}
