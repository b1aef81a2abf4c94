/*
 * Seeds one alert level for each entry of a fixed data set. The name, priority, description and
 * notification colour are copied by position rather than generated at random.
 */
using Bogus;
using JetBrains.Annotations;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;
using System.Collections.Generic;

namespace QualaNor.Seeding.SeedProviders;

[UsedImplicitly]
public class SystemAlertLevelSeedProvider : DbEntitySeedProvider<SystemAlertLevel>
{
   private static IReadOnlyList<SystemAlertLevelSeedData> SystemAlertLevelData => SystemAlertLevelDataSet.All;
   public override int GenerateCount => SystemAlertLevelData.Count;

   /// <summary>
   /// Every rule indexes the list with IndexFaker, so GenerateCount must match that list's length.
   /// The level generated with IndexFaker 1 takes all four fields from entry 1.
   /// </summary>
   protected override Faker<SystemAlertLevel> CreateFaker() => base.CreateFaker()
      .RuleFor(level => level.Name, (faker, _) => faker.SystemAlertLevels()[faker.IndexFaker].Name)
      .RuleFor(level => level.Priority, (faker, _) => faker.SystemAlertLevels()[faker.IndexFaker].Priority)
      .RuleFor(level => level.Description, (faker, _) => faker.SystemAlertLevels()[faker.IndexFaker].Description)
      .RuleFor(level => level.Color, (faker, _) => faker.SystemAlertLevels()[faker.IndexFaker].NotificationColor);
}
