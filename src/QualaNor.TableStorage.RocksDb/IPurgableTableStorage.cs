namespace QualaNor.TableStorage.RocksDb;

/// <summary>
/// A table storage that removes the entries beyond its configured retention when asked.
/// </summary>
public interface IPurgableTableStorage : ITableStorage
{
    void PurgeLogs();

    void PurgeData();

    void PurgeAverages();
}
