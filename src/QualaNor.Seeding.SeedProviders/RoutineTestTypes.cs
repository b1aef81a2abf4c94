
/*
 * Positional records carry seed rows: one describes a field, and the other lists a protocol's
 * field keys and failing keys.
 */
namespace QualaNor.Seeding.SeedProviders;

internal sealed record RoutineTestFieldDefinitionSeed(
    string Key,
    string Name,
    string Description,
    RoutineTestFieldType Type,
    bool IsRequired,
    string? UnitTypeName = null,
    string[]? Options = null);

internal sealed record RoutineTestProtocolFieldSeed(
    string ProtocolCode,
    string[] FieldKeys,
    string[] FailingFieldKeys);
