namespace QualaNor.SensorTypes.Units
{
    /// <summary>
    /// Converts values from one unit to another.
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Converts a value from a unit type to another, in the same category.
        /// </summary>
        public static double Convert<TUnitType>(double value, Unit<TUnitType> from, Unit<TUnitType> to) where TUnitType : IUnitType<TUnitType>
        {
            double result;
            // This is a reference comparison, and unit getters create new instances. It matches
            // only when the same object is passed for both arguments; otherwise the value goes
            // through the storage unit.
            if (from == to)
            {
                result = value;
            }
            else
            {
                // All conversions pass through the storage unit, so any pair of units works with
                // only the to-storage and from-storage formulas.
                var myValueInStorageUnit = from.ToStorageUnit(value);
                result = to.FromStorageUnit(myValueInStorageUnit);
            }
            return result;
        }
    }
}
