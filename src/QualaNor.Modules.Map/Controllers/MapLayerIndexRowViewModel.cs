/*
 * Wraps a single MapLayer entity in a view model marked JSViewModel.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using System.Web;

namespace QualaNor.Modules.Map.Controllers
{
    [JSViewModel]
    public class MapLayerIndexRowViewModel
    {
        public MapLayer MapLayer { get; set; }
    }
}
