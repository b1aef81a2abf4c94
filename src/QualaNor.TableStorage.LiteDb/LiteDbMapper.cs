namespace QualaNor.TableStorage.LiteDb
{
    using global::LiteDB;

    /// <summary>
    /// The mapper of the LiteDB storage; the storage registers its id and date/time conversions on it.
    /// </summary>
    internal class LiteDbMapper : BsonMapper
    {
    }
}
