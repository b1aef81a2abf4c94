/*
 * Seeds one QualificationType per row of QualificationTypeDataSet.All. Code, name, expiration
 * period and the required-for-all flag are read at the faker's running index from
 * faker.QualificationTypes(), while IsClassified and WorkerType are left null and PeriodType is
 * set to Automatic for every row.
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;

namespace QualaNor.Seeding.SeedProviders;

public class QualificationTypeSeedProvider : DbEntitySeedProvider<QualificationType>
{
  private static IReadOnlyList<QualificationTypeSeedData> QualificationTypeData =>
    QualificationTypeDataSet.All;

  /// <summary>
  /// The count comes from QualificationTypeDataSet.All but the values come from
  /// faker.QualificationTypes(), so that list must hold at least this many rows for IndexFaker to
  /// stay in range.
  /// </summary>
  public override int GenerateCount => QualificationTypeData.Count;

  protected override Faker<QualificationType> CreateFaker() =>
    base.CreateFaker()
      .RuleFor(type => type.Code, (faker, _) =>
        faker.QualificationTypes()[faker.IndexFaker].Code)
      .RuleFor(type => type.Name, (faker, _) =>
        faker.QualificationTypes()[faker.IndexFaker].Name)
      .RuleFor(type => type.ExpirationPeriod, (faker, _) =>
        faker.QualificationTypes()[faker.IndexFaker].ExpirationPeriod)
      .RuleFor(type => type.IsRequiredForAllIssue, (faker, _) =>
        faker.QualificationTypes()[faker.IndexFaker].IsRequiredForAllIssue)
      .RuleFor(type => type.IsClassified, (_, _) =>
        default(bool?))
      .RuleFor(type => type.WorkerType, (_, _) =>
        default(Core.Classes.Enums.WorkerType?))
      .RuleFor(type => type.PeriodType, (_, _) =>
        Core.Classes.Enums.QualificationPeriodType.Automatic);
}
