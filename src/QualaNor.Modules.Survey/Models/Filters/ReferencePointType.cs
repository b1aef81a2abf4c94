/*
 * Names the two reference point kinds, GPS and spatial, used by filters.
 */
using QualaNor.Modules.Survey.Resources;

namespace QualaNor.Modules.Survey.Models.Filters
{
    public enum ReferencePointType
    {
        Gps, Spatial
    }
}
