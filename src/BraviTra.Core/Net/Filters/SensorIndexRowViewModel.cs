/*
 * Specializes the generic asset index row for Sensor and adds no members.
 */
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.Net.Filters;

public class SensorIndexRowViewModel : AssetIndexRowViewModel<Sensor>
{
}
