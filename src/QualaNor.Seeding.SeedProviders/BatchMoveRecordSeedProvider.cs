/*
 * Builds issue-type batch transfer records from a fixed list of batch definitions, each record
 * holding one instrument move record per asset. GetDefinitions trims the list to the batches the
 * asset supply can start, and Generate deals the ID-sorted assets out to those batches in order
 * without reusing any. IDs are hashes of batch numbers and asset IDs, so repeated runs yield the
 * same keys.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Provides deterministic batch transfer history seed records.
/// </summary>
/// <param name="assetSeedProvider">Asset seed provider used to resolve seeded assets.</param>
/// <param name="zoneSeedProvider">Zone seed provider used to resolve seeded zones.</param>
public class BatchMoveRecordSeedProvider(
	IDbEntitySeedProvider<Asset> assetSeedProvider,
	IDbEntitySeedProvider<Zone> zoneSeedProvider)
	: DbEntitySeedProvider<BatchMoveRecord>
{
	private static readonly DateTimeOffset HistoryReferenceDate = new(2026, 2, 2, 8, 0, 0, TimeSpan.Zero);
	private readonly Asset[] assets = [.. assetSeedProvider.Generate().OrderBy(asset => asset.ID)];
	private readonly Zone[] zones = [.. zoneSeedProvider.Generate().OrderBy(zone => zone.ID)];

	/// <inheritdoc />
	public override int GenerateCount => GetDefinitions().Count;

	/// <inheritdoc />
	public override IEnumerable<BatchMoveRecord> Generate()
	{
		int assetIndex = 0;

		foreach ((BatchMoveSeedDefinition definition, int index) in GetDefinitions().Select((definition, index) => (definition, index)))
		{
			Guid id = CreateDeterministicId(definition.BatchNo);
			Guid groupId = CreateDeterministicId($"group|{definition.BatchNo}");
			// The modulo wraps ZoneIndex when there are fewer zones than definitions: with 3
			// zones, ZoneIndex 4 picks zones[1].
			Zone zone = zones[definition.ZoneIndex % zones.Length];
			// Batches are a week apart in definition order, so the batch at index 2 falls 14 days
			// after the reference date.
			DateTimeOffset issuePeriod = HistoryReferenceDate.AddDays(index * 7);

			BatchMoveRecord batchMove = new()
			{
				ID = id,
				IssuePeriod = issuePeriod,
				ZoneId = zone.ID,
				BatchNo = definition.BatchNo,
				MoveType = MoveType.Issue,
				GroupId = groupId
			};

			// Takes the next AssetCount unassigned assets; the last batch gets fewer when the
			// supply runs out.
			foreach (Asset asset in assets.Skip(assetIndex).Take(definition.AssetCount))
			{
				batchMove.MoveRecords.Add(new InstrumentMoveRecord
				{
					ID = CreateDeterministicId($"{definition.BatchNo}|asset|{asset.ID:D}"),
					AssetId = asset.ID,
					BatchMoveRecordId = id
				});
			}

			if (batchMove.MoveRecords.Count == 0)
			{
				break;
			}

			assetIndex += batchMove.MoveRecords.Count;
			yield return batchMove;
		}
	}

	/// <summary>
	/// Creates a deterministic identifier from the provided value.
	/// </summary>
	/// <param name="value">Value used to generate the identifier.</param>
	/// <returns>A deterministic <see cref="Guid"/> value.</returns>
	public static Guid CreateDeterministicId(string value)
	{
		string source = $"{nameof(BatchMoveRecordSeedProvider)}|{value}";
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(source));

		// The first 16 bytes of the SHA-256 digest form the Guid, and the class-name prefix keeps
		// these IDs apart from other providers hashing the same text.
		return new Guid(hash.AsSpan()[..16]);
	}

	private IReadOnlyList<BatchMoveSeedDefinition> GetDefinitions()
	{
		// An empty zone or asset set yields no batches, which also keeps the modulo in Generate
		// from dividing by zero.
		if (zones.Length == 0 || assets.Length == 0)
			return [];

		List<BatchMoveSeedDefinition> definitions = [];
		int assetIndex = 0;

		foreach (BatchMoveSeedDefinition definition in Definitions)
		{
			// A definition is kept while any asset remains where it starts. With 10 assets, 001
			// takes 0–2, 002 takes 3–6, 003 starts at 7 and gets only 7–9, and 004 is dropped at
			// 12, so the count is 3.
			if (assetIndex >= assets.Length)
				break;

			definitions.Add(definition);
			assetIndex += definition.AssetCount;
		}

		return definitions;
	}

	private static readonly IReadOnlyList<BatchMoveSeedDefinition> Definitions =
	[
		new("BATCH-TRANSFER-001", 3, 0),
		new("BATCH-TRANSFER-002", 4, 1),
		new("BATCH-TRANSFER-003", 5, 2),
		new("BATCH-TRANSFER-004", 3, 3),
		new("BATCH-TRANSFER-005", 4, 4),
		new("BATCH-TRANSFER-006", 5, 5),
		new("BATCH-TRANSFER-007", 3, 6),
		new("BATCH-TRANSFER-008", 4, 7)
	];

	private sealed record BatchMoveSeedDefinition(
		string BatchNo,
		int AssetCount,
		int ZoneIndex);
}
