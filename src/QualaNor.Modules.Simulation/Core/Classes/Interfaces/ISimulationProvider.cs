using QualaNor.Core.Database;
using QualaNor.TableStorage;

namespace QualaNor.Core.Classes.Interfaces;

/// <summary>
/// Marks or replaces the measurements of an incoming packet while a simulation is running, before
/// the packet is stored.
/// </summary>
public interface ISimulationProvider
{
    void Process(MeasurementPacket packet, CoreDbContext db);
}
