namespace QualaNor.SensorTypes.Units
{
    /// <summary>
    /// This type is associated with one or more units, which it must define.
    /// </summary>
    public interface IUnitType<TUnitType> where TUnitType : IUnitType<TUnitType>
    {
        /// <summary>
        /// Values are kept in this unit; conversions for showing them start from here.
        /// </summary>
        Unit<TUnitType> StorageUnit { get; }

        Unit<TUnitType> DefaultDisplayUnit { get; }
    }
}
