/*
 * Links routine test definitions to custom field definitions according to the protocol table in
 * RoutineTestFieldSeedData. Generate re-runs both injected providers and indexes their output. For
 * each protocol field key, it checks that the field was generated and yields one link that is
 * marked failing when the key is in the protocol's failing list. Link IDs are hashed from the
 * definition ID and the field key, so repeated runs give the same IDs.
 */
using System.Security.Cryptography;
using System.Text;

using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Assigns the seeded radiation detector field definitions to the seeded
/// calibration, maintenance and service definitions.
/// </summary>
public class RoutineTestFieldDefinitionSeedProvider
	: DbEntitySeedProvider<RoutineTestFieldDefinition>
{
	private readonly IDbEntitySeedProvider<RoutineTestDefinition>
		routineTestDefinitionSeedProvider;

	private readonly IDbEntitySeedProvider<CustomFieldDefinition>
		customFieldDefinitionSeedProvider;

	/// <summary>
	/// Initializes the link seed provider with access to the generated routine
	/// test definitions and reusable custom-field definitions.
	/// </summary>
	public RoutineTestFieldDefinitionSeedProvider(
		IDbEntitySeedProvider<RoutineTestDefinition> routineTestDefinitionSeedProvider,
		IDbEntitySeedProvider<CustomFieldDefinition> customFieldDefinitionSeedProvider)
	{
		this.routineTestDefinitionSeedProvider = routineTestDefinitionSeedProvider;
		this.customFieldDefinitionSeedProvider = customFieldDefinitionSeedProvider;
	}

	/// <inheritdoc />
	public override int GenerateCount =>
		RoutineTestFieldSeedData.ProtocolFields.Sum(protocol => protocol.FieldKeys.Length);

	/// <inheritdoc />
	public override IEnumerable<RoutineTestFieldDefinition> Generate()
	{
		// ToDictionary throws if the routine test provider yields two definitions with the same
		// code. The indexer below throws if a protocol names a code that was not generated.
		Dictionary<string, RoutineTestDefinition> routineTestDefinitions =
			routineTestDefinitionSeedProvider
				.Generate()
				.ToDictionary(definition => definition.Code);

		Dictionary<Guid, CustomFieldDefinition> customFieldDefinitions =
			customFieldDefinitionSeedProvider
				.Generate()
				.ToDictionary(definition => definition.ID);

		foreach (RoutineTestProtocolFieldSeed protocol in
			RoutineTestFieldSeedData.ProtocolFields)
		{
			RoutineTestDefinition routineTestDefinition = routineTestDefinitions[
				protocol.ProtocolCode];

			foreach (string fieldKey in protocol.FieldKeys)
			{
				// The ID is recomputed from the key rather than looked up. The dictionary check
				// therefore confirms that the custom field provider actually produced a field with
				// this ID.
				Guid customFieldDefinitionId =
					CustomFieldDefinitionSeedProvider.CreateDeterministicId(
						fieldKey);

				if (!customFieldDefinitions.ContainsKey(customFieldDefinitionId))
				{
					throw new InvalidOperationException(
						$"Field definition '{fieldKey}' was not generated.");
				}

				// IsFailing is true only when the key appears in FailingFieldKeys with exact,
				// case-sensitive spelling.
				yield return new RoutineTestFieldDefinition
				{
					ID = CreateDeterministicId(
						routineTestDefinition.ID,
						fieldKey),
					RoutineTestDefinitionId = routineTestDefinition.ID,
					CustomFieldDefinitionId = customFieldDefinitionId,
					IsFailing = protocol.FailingFieldKeys.Contains(
						fieldKey,
						StringComparer.Ordinal)
				};
			}
		}
	}

	private static Guid CreateDeterministicId(
		Guid routineTestDefinitionId,
		string fieldKey)
	{
		// The "D" format and the class-name prefix give a fixed input string, so the same
		// definition and key always map to the same link ID.
		string input =
			$"{nameof(RoutineTestFieldDefinitionSeedProvider)}|{routineTestDefinitionId:D}|{fieldKey}";
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));
		// The Guid takes the first 16 of the 32 hash bytes through the span constructor, the same
		// truncation the definition provider uses.
		return new Guid(hash.AsSpan(0, 16));
	}
}
