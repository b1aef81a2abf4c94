/*
 * Filter matching modes: Normal (0, the default) or ExactMatch (1).
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;

namespace QualaNor.Core.Filters;

public enum FilterMode
{
    Normal,
    ExactMatch
}
