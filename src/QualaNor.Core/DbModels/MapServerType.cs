/*
 * Map server choices with implicit values Mapbox 0, OpenStreetMap 1, MapTiler 2.
 */
namespace QualaNor.Core.DbModels;

public enum MapServerType
{
    Mapbox,
    OpenStreetMap,
    MapTiler
}
