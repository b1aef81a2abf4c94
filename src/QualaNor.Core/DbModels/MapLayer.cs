/*
 * Defines a configurable map layer with a name, token, layer ID and server type, plus a fixed list
 * of built-in layers. The built-in entries use hard-coded IDs so they stay the same across runs.
 * Validate checks that each layer has a name and, for some server types, a layer ID.
 */
using System;
using System.Collections.Generic;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

[JSViewModel]
public class MapLayer : ScopeManagedEntity, IValidatableEntity
{
    #region Properties
    /// <summary>
    /// Non-null defaults let Validate and callers use string checks without null handling, and a
    /// new layer starts enabled.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public string Token { get; set; } = string.Empty;
    public string LayerId { get; set; } = string.Empty;
    public bool IsEnabled { get; set; } = true;
    #endregion

    #region Initializers
    public MapLayer()
    {
    }
    #endregion

    #region Externally Supplied Properties
    public MapServerType MapType { get; set; }
    #endregion

    /// <summary>
    /// Built once per process; the last entry leaves LayerId empty, which Validate accepts only as
    /// long as its MapType is neither the enum default nor MapTiler.
    /// </summary>
    public static readonly IReadOnlyCollection<MapLayer> DEFAULT_MAP_LAYERS = new List<MapLayer>()
    {
        new MapLayer()
        {
            ID = new Guid("419bd0fa-5b24-4ca2-a897-340bced2a669"),
            Name = LocalizedText.DisplayTemplates_ViewSettingsTemplates_Map_TopologicalMap,
            LayerId = "mapbox/outdoors-v11",
            MapType = MapServerType.Mapbox,
        },
        new MapLayer()
        {
            ID = new Guid("b1463643-ccd3-4065-bd77-1f642f7058cd"),
            Name = LocalizedText.DisplayTemplates_ViewSettingsTemplates_Map_SatelliteMap,
            LayerId = "mapbox/satellite-streets-v11",
            MapType = MapServerType.Mapbox,
        },
        new MapLayer()
        {
            ID = new Guid("0c9a5c5c-4bd8-4314-81c6-37567cfa213e"),
            Name = LocalizedText.DisplayTemplates_ViewSettingsTemplates_Map_DarkTheme,
            LayerId = "mapbox/dark-v10",
            MapType = MapServerType.Mapbox,
        },
        new MapLayer()
        {
            ID = new Guid("8a65dd02-1c8e-42e6-a47c-a6316e579853"),
            Name = LocalizedText.DisplayTemplates_ViewSettingsTemplates_Map_OpenStreetMap,
            MapType = MapServerType.OpenStreetMap
        }
    };

    #region Public Methods
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name)){
            throw new ValidationException(LocalizedText.MapLayer_Exception_NameRequired);
        }

        // Only the enum's default value and MapTiler require a layer ID; any other server type
        // passes with an empty one.
        if (MapType == default ||
            MapType == MapServerType.MapTiler)
        {
            if(string.IsNullOrWhiteSpace(LayerId)){
                throw new ValidationException(LocalizedText.MapLayer_Exception_MapLayersNeedALayerId);
            }
        }
    }
    #endregion
}
