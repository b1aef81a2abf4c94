/*
 * Seeds one DoseLimit for each entry of DoseLimitDataSet.All. Each DoseLimit copies its name,
 * period, Hp10 and Hp07 limits, and default and classified flags from the entry at the faker's
 * current index, and its PeriodStartTime is left null.
 */
using System;
using System.Collections.Generic;
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;

namespace QualaNor.Seeding.SeedProviders;

public class DoseLimitSeedProvider : DbEntitySeedProvider<DoseLimit>
{
    public override int GenerateCount => DoseLimitData.Count;

    protected override Faker<DoseLimit> CreateFaker()
    {
        // Every rule reads the element at faker.IndexFaker, so all copied fields of one DoseLimit
        // come from the same data entry.
        return base.CreateFaker()
            .RuleFor(limit => limit.Name, (faker, _) => faker.DoseLimits()[faker.IndexFaker].Name)
            .RuleFor(limit => limit.Period, (faker, _) => faker.DoseLimits()[faker.IndexFaker].Period)
            .RuleFor(limit => limit.Hp10DoseLimit, (faker, _) => faker.DoseLimits()[faker.IndexFaker].Hp10DoseLimit)
            .RuleFor(limit => limit.Hp07DoseLimit, (faker, _) => faker.DoseLimits()[faker.IndexFaker].Hp07DoseLimit)
            .RuleFor(limit => limit.IsDefault, (faker, _) => faker.DoseLimits()[faker.IndexFaker].IsDefault)
            .RuleFor(limit => limit.IsClassified, (faker, _) => faker.DoseLimits()[faker.IndexFaker].IsClassified)
            .RuleFor(limit => limit.PeriodStartTime, (_, _) => null);
    }

    /// <summary>
    /// GenerateCount uses this list's Count, which keeps the index used in the rules within the
    /// list.
    /// </summary>
    private static IReadOnlyList<DoseLimitSeedData> DoseLimitData => DoseLimitDataSet.All;
}
