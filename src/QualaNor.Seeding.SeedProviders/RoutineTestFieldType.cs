/*
 * Lists the value kinds that a seeded routine test field can take.
 */
namespace QualaNor.Seeding.SeedProviders;

internal enum RoutineTestFieldType
{
    Text,
    Numeric,
    Boolean,
    DateOnly,
    Option
}
