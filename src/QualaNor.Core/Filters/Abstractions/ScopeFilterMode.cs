/*
 * Scope filter modes: Default (0, the enum default) and Access (1).
 */
namespace QualaNor.Core.Filters.Abstractions;

public enum ScopeFilterMode
{
    Default,
    Access,
}
