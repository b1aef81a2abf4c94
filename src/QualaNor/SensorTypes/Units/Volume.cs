/*
 * Defines the volume units with litres as the storage unit. Every unit converts by a factor of
 * 1000 around that unit, and cubic centimetres are the default display unit.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
    public class Volume : IUnitType<Volume>
    {
        public Unit<Volume> StorageUnit => Litre;
        public Unit<Volume> DefaultDisplayUnit => CubicCentimetre;

        public static Unit<Volume> Litre
        {
            get
            {
                return new Unit<Volume>()
                {
                    Name = "Litre",
                    DisplayName = LocalizedText.Volume_Litre_DisplayName,
                    FromStorageUnit = (l) => l,
                    ToStorageUnit = (l) => l,
                    Precision = 1
                };
            }
        }

        /// <summary>
        /// A litre holds 1000 cm³, so 2.5 L displays as 2500. With Precision 0, the value is shown
        /// as a whole number of cubic centimetres.
        /// </summary>
        public static Unit<Volume> CubicCentimetre
        {
            get
            {
                return new Unit<Volume>()
                {
                    Name = "Cubic Centimetre",
                    DisplayName = LocalizedText.Volume_CubicCentimetre_DisplayName,
                    FromStorageUnit = (l) => l * 1000,
                    ToStorageUnit = (v) => v / 1000,
                    Precision = 0
                };
            }
        }

        /// <summary>
        /// A cubic metre holds 1000 L, so the factor runs opposite to CubicCentimetre: 2500 L
        /// displays as 2.5 m³.
        /// </summary>
        public static Unit<Volume> CubicMetre
        {
            get
            {
                return new Unit<Volume>()
                {
                    Name = "Cubic Metre",
                    DisplayName = LocalizedText.Volume_CubicMetre_DisplayName,
                    FromStorageUnit = (l) => l / 1000,
                    ToStorageUnit = (v) => v * 1000,
                    Precision = 2
                };
            }
        }

        /// <summary>
        /// Lists the three units in a fixed order, built anew on each read, so callers should
        /// compare entries with Equals rather than by reference.
        /// </summary>
        public static Unit<Volume>[] Units => new[]
        {
            Litre,
            CubicCentimetre,
            CubicMetre
        };
    }
}
