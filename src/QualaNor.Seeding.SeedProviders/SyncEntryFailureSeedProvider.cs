/*
 * Builds ten fake sync-failure records with Bogus. Each record names one of five entity types and
 * carries a random retry count, direction and state. CreateFaker adds its rules on top of the base
 * faker's. CreateEntityInfo fills in the client and host entity details from the same list of type
 * names. The exception details come from a real throw and catch, so they look like a recorded
 * failure.
 */
using Bogus;
using JetBrains.Annotations;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

[UsedImplicitly]
public class SyncEntryFailureSeedProvider : DbEntitySeedProvider<SyncEntryFailure>
{
   /// <summary>
   /// The failure record and both entity descriptions draw on this list, but each draws a separate
   /// random pick, so their type names need not agree.
   /// </summary>
   private static readonly string[] EntityClrTypeFullNames =
   [
      "QualaNor.Core.DbModels.Sensor",
      "QualaNor.Core.DbModels.User",
      "QualaNor.Core.DbModels.Activity",
      "QualaNor.Core.DbModels.Zone",
      "QualaNor.Core.DbModels.PassbookRecord"
   ];

   public override int GenerateCount => 10;

   protected override Faker<SyncEntryFailure> CreateFaker()
   {
      // EntityTypeName is read from EntityClrTypeFullName, so that rule must stay before it;
      // "QualaNor.Core.DbModels.Zone" gives "Zone".
      return base.CreateFaker()
         .RuleFor(f => f.EntityClrTypeFullName, faker => faker.PickRandom(EntityClrTypeFullNames))
         .RuleFor(f => f.EntityTypeName,
            (faker, failure) => failure.EntityClrTypeFullName?.Split('.').Last())
         .RuleFor(f => f.RetryCount, faker => faker.Random.Int(0, 3))
         .RuleFor(f => f.OperationDirection, faker => faker.PickRandom<SyncOperationDirection>())
         .RuleFor(f => f.State, faker => faker.PickRandom<SyncEntryFailureState>())
         .RuleFor(f => f.ClientEntityInfo, faker => CreateEntityInfo(faker))
         .RuleFor(f => f.HostEntityInfo, faker => CreateEntityInfo(faker))
         .RuleFor(f => f.ExceptionInfo, faker =>
         {
            // Bogus treats both Int bounds as inclusive, so 0 to 3 gives four cases, and 3 falls
            // to the default arm.
            var exceptionType = faker.Random.Int(0, 3);
            Exception exception = exceptionType switch
            {
               0 => new NullReferenceException("This is a fake null reference exception."),
               1 => new InvalidOperationException("This is a fake invalid operation exception."),
               2 => new TimeoutException("This is a fake timeout exception."),
               _ => new NotSupportedException("This is a fake not supported exception.")
            };

            // Throwing the exception before converting it gives it a stack trace, which a newly
            // constructed exception lacks.
            try
            {
               throw exception;
            }
            catch (Exception caughtException)
            {
               return ExceptionInfo.FromException(caughtException);
            }
         });
   }

   /// <summary>
   /// This is called once for the client rule and once for the host rule, so the two descriptions
   /// get separate random ids, 16-byte keys, change numbers and change types.
   /// </summary>
   private static EntityInfo CreateEntityInfo(Faker faker)
   {
      return new EntityInfo
      {
         EntityId = faker.Random.Guid(),
         EntityClrTypeFullName = faker.PickRandom(EntityClrTypeFullNames),
         EntityKey = faker.Random.Bytes(16),
         ChangeNo = faker.Random.Long(1, 10000),
         ChangeType = faker.PickRandom<ChangeType>()
      };
   }
}
