using System;

namespace QualaNor.SensorTypes.Units
{
    /// <summary>
    /// Records the unit category in UnitType. Equals compares the runtime generic type, so units
    /// from different categories never compare equal, even when their names match.
    /// </summary>
    public class Unit<TUnitType> : Unit where TUnitType : IUnitType<TUnitType>
    {
        private readonly Type unitType;

        public Unit() : base()
        {
            unitType = typeof(TUnitType);
        }

        public Type UnitType => unitType;
    }

    /// <summary>
    /// For unit equality:
    /// A unit equals another if it is in the same category (as would be enforced by xmldoc unit attributes).
    /// A unit should not be compared with a unit from another category.
    /// Therefore equality merely compares the unit's names.
    /// </summary>
    public class Unit
    {
        public Unit() : base()
        {
            // New units appear as options in measurement settings unless this is cleared
            // afterwards.
            IsDisplayUnit = true;
        }

        /// <summary>
        /// The unit's unique identifier.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Converts value in storage unit to the display unit.
        /// </summary>
        public Func<double, double> FromStorageUnit { get; set; }

        /// <summary>
        /// Converts value in display unit to the storage unit.
        /// </summary>
        public Func<double, double> ToStorageUnit { get; set; }

        /// <summary>
        /// Converts value in display unit to the storage unit if value is not null.
        /// </summary>
        public double? ToStorageUnitOrDefault(double? value)
        {
            // A missing reading stays null rather than being converted to a number.
            if (value == null)
                return null;
            else
                return ToStorageUnit(value.Value);
        }

        /// <summary>
        /// The unit's localized display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The default number of decimals for this unit.
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// The string formatter for the precision setting.
        /// </summary>
        public string PrecisionFormat
        {
            // Builds a standard numeric format string, for example "n2" for two decimals with
            // group separators.
            get { return $"n{Precision}"; }
        }

        /// <summary>
        /// Set this if the unit will appear as an option in measurement settings, and its value validated if that option is selected.
        /// </summary>
        public bool IsDisplayUnit { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }

        public override bool Equals(object obj)
        {
            Unit other = obj as Unit;
            // Name is the identity key. Two instances built separately by the same getter are
            // equal even though they are different objects.
            return (other != null) && (GetType() == other.GetType()) && (Name == other.Name);
        }

        public override int GetHashCode()
        {
            // Must agree with Equals: the type name prefix keeps equal names from different
            // categories apart, and equal units produce the same hash.
            return (GetType().Name + "_" + this.Name).GetHashCode();
        }
    }
}
