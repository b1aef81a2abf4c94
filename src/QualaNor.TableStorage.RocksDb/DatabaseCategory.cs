/*
 * Defines three named categories a database can belong to.
 */
namespace QualaNor.TableStorage.RocksDb;

public enum DatabaseCategory
{
    Telemetry,
    Log,
    Average
}
