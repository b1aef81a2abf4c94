/*
 * Two scope filter modes: Default is 0 and Access is 1.
 */
namespace BraviTra.Core.Net.Filters.Abstractions;

public enum ScopeFilterMode
{
    Default,
    Access,
}
