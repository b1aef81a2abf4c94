/*
 * Empty static class in the database namespace that declares no extension methods.
 */
namespace QualaNor.Core.Database;

public static class ManagedDbSetExtensions
{
}
