namespace Sylenix.CS.Universal.Caching
{
    /// <summary>
    /// Tells a factory whether it is filling a new entry or replacing an existing entry's value.
    /// </summary>
    public enum CacheAction
    {
        Update,
        Create,

        // Names other callers use for Create.
        Created = Create,
        SetNew = Create
    }
}
