/*
 * Averaging periods by name: Average5m 0, Average1h 1 and Average1d 2.
 */
namespace QualaNor.Core.Handlers.Averaging;
public enum AveragePeriod
{
    Average5m,
    Average1h,
    Average1d
}
