/*
 * Produces the seed set of Nuclide entities from a fixed in-memory table of 45 reference rows.
 * GenerateCount reports the table length, and the Bogus faker built by CreateFaker fills each new
 * entity's name, symbol, half-life and emission type from the row at the faker's running index, so
 * the n-th generated entity mirrors the n-th table row. Whatever the base faker configures is
 * kept, and these four rules are added on top of it. The table entries serve only as a source of
 * values; the entities returned come from the faker, not from the table.
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Nuclide seed provider whose name, symbol, half-life and emission type come entirely from the
/// table below, so those four fields do not depend on the faker's random state and repeat from run
/// to run.
/// </summary>
public class NuclideSeedProvider : DbEntitySeedProvider<Nuclide>
{
  /// <summary>
  /// Lookup table read by position: the entity generated at index i takes row i, so adding,
  /// removing or reordering rows changes both the seed count and which values each entity receives.
  /// Half-lives keep the unit they are written in rather than one shared unit, e.g. Tc-99m is 6.01
  /// hours and Co-60 is 5.27 years, and values range from under two hours (F-18) to 1.405e10 years
  /// (Th-232). Emission types are combined as flags, so rows such as Am-241, Ra-226 and U-235 hold
  /// Alpha | Gamma in one field.
  /// </summary>
  private static readonly Nuclide[] NUCLIDE_DATA =
  [
    new() { Name = "Cobalt 60", Symbol = "Co-60", HalfLife = new HalfLifeInterval(5.27, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Cesium 137", Symbol = "Cs-137", HalfLife = new HalfLifeInterval(30.17, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Iridium 192", Symbol = "Ir-192", HalfLife = new HalfLifeInterval(73.83, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Americium 241", Symbol = "Am-241", HalfLife = new HalfLifeInterval(432.6, DateTimeIntervalUnit.Year), DecayEmissionType = (DecayEmissionType.Alpha | DecayEmissionType.Gamma) },
    new() { Name = "Strontium 90", Symbol = "Sr-90", HalfLife = new HalfLifeInterval(28.79, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Technetium 99m", Symbol = "Tc-99m", HalfLife = new HalfLifeInterval(6.01, DateTimeIntervalUnit.Hour), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Iodine 131", Symbol = "I-131", HalfLife = new HalfLifeInterval(8.02, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Radium 226", Symbol = "Ra-226", HalfLife = new HalfLifeInterval(1600.0, DateTimeIntervalUnit.Year), DecayEmissionType = (DecayEmissionType.Alpha | DecayEmissionType.Gamma) },
    new() { Name = "Plutonium 239", Symbol = "Pu-239", HalfLife = new HalfLifeInterval(24110.0, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Californium 252", Symbol = "Cf-252", HalfLife = new HalfLifeInterval(2.645, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Neutron },

    new() { Name = "Tritium", Symbol = "H-3", HalfLife = new HalfLifeInterval(12.32, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Carbon 14", Symbol = "C-14", HalfLife = new HalfLifeInterval(5730.0, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Polonium 210", Symbol = "Po-210", HalfLife = new HalfLifeInterval(138.4, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Selenium 75", Symbol = "Se-75", HalfLife = new HalfLifeInterval(119.8, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Krypton 85", Symbol = "Kr-85", HalfLife = new HalfLifeInterval(10.76, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Phosphorus 32", Symbol = "P-32", HalfLife = new HalfLifeInterval(14.29, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Chromium 51", Symbol = "Cr-51", HalfLife = new HalfLifeInterval(27.7, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Gold 198", Symbol = "Au-198", HalfLife = new HalfLifeInterval(2.69, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Thallium 201", Symbol = "Tl-201", HalfLife = new HalfLifeInterval(73.1, DateTimeIntervalUnit.Hour), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Xenon 133", Symbol = "Xe-133", HalfLife = new HalfLifeInterval(5.24, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Sulfur 35", Symbol = "S-35", HalfLife = new HalfLifeInterval(87.37, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Sodium 22", Symbol = "Na-22", HalfLife = new HalfLifeInterval(2.6018, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Manganese 54", Symbol = "Mn-54", HalfLife = new HalfLifeInterval(312.2, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Iron 55", Symbol = "Fe-55", HalfLife = new HalfLifeInterval(2.737, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Iron 59", Symbol = "Fe-59", HalfLife = new HalfLifeInterval(44.495, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Cobalt 57", Symbol = "Co-57", HalfLife = new HalfLifeInterval(271.74, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Cobalt 58", Symbol = "Co-58", HalfLife = new HalfLifeInterval(70.86, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Nickel 63", Symbol = "Ni-63", HalfLife = new HalfLifeInterval(100.1, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Zinc 65", Symbol = "Zn-65", HalfLife = new HalfLifeInterval(243.93, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Yttrium 90", Symbol = "Y-90", HalfLife = new HalfLifeInterval(64.0, DateTimeIntervalUnit.Hour), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Molybdenum 99", Symbol = "Mo-99", HalfLife = new HalfLifeInterval(65.94, DateTimeIntervalUnit.Hour), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Iodine 125", Symbol = "I-125", HalfLife = new HalfLifeInterval(59.4, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Cesium 134", Symbol = "Cs-134", HalfLife = new HalfLifeInterval(2.0652, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Barium 133", Symbol = "Ba-133", HalfLife = new HalfLifeInterval(10.51, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Gadolinium 153", Symbol = "Gd-153", HalfLife = new HalfLifeInterval(240.4, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Promethium 147", Symbol = "Pm-147", HalfLife = new HalfLifeInterval(2.6234, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Beta },
    new() { Name = "Europium 152", Symbol = "Eu-152", HalfLife = new HalfLifeInterval(13.517, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Plutonium 238", Symbol = "Pu-238", HalfLife = new HalfLifeInterval(87.7, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Curium 244", Symbol = "Cm-244", HalfLife = new HalfLifeInterval(18.1, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Uranium 235", Symbol = "U-235", HalfLife = new HalfLifeInterval(7.038e8, DateTimeIntervalUnit.Year), DecayEmissionType = (DecayEmissionType.Alpha | DecayEmissionType.Gamma) },
    new() { Name = "Uranium 238", Symbol = "U-238", HalfLife = new HalfLifeInterval(4.468e9, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Thorium 232", Symbol = "Th-232", HalfLife = new HalfLifeInterval(1.405e10, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Radon 222", Symbol = "Rn-222", HalfLife = new HalfLifeInterval(3.8235, DateTimeIntervalUnit.Day), DecayEmissionType = DecayEmissionType.Alpha },
    new() { Name = "Lead 210", Symbol = "Pb-210", HalfLife = new HalfLifeInterval(22.3, DateTimeIntervalUnit.Year), DecayEmissionType = DecayEmissionType.Gamma },
    new() { Name = "Fluorine 18", Symbol = "F-18", HalfLife = new HalfLifeInterval(1.8295, DateTimeIntervalUnit.Hour), DecayEmissionType = DecayEmissionType.Gamma },
  ];

  /// <summary>
  /// One entity per table row, 45 in total; when a faker starting at index 0 generates this many
  /// entities, IndexFaker stays between 0 and 44, while generating more from the same faker would
  /// index past the end of the array.
  /// </summary>
  public override int GenerateCount => NUCLIDE_DATA.Length;

  /// <summary>
  /// Every rule reads the same row through f.IndexFaker, which Bogus advances once per generated
  /// object, so all four properties of one entity come from a single row: the first entity gets
  /// Cobalt 60, Co-60, 5.27 years, Gamma, and the second gets Cesium 137. The partially built
  /// entity passed as the second lambda argument is ignored, and HalfLife is assigned the table's
  /// value as it stands.
  /// </summary>
  protected override Faker<Nuclide> CreateFaker() =>
    base.CreateFaker()
      .RuleFor(n => n.Name,               (f, _) => NUCLIDE_DATA[f.IndexFaker].Name)
      .RuleFor(n => n.Symbol,             (f, _) => NUCLIDE_DATA[f.IndexFaker].Symbol)
      .RuleFor(n => n.HalfLife,           (f, _) => NUCLIDE_DATA[f.IndexFaker].HalfLife)
      .RuleFor(n => n.DecayEmissionType,  (f, _) => NUCLIDE_DATA[f.IndexFaker].DecayEmissionType);
}
