/*
 * Defines the temperature units with Celsius as both the storage and default display unit, so only
 * Fahrenheit needs a real conversion.
 */
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Units
{
    public class Temperature : IUnitType<Temperature>
    {
        public Unit<Temperature> StorageUnit => Celsius;
        public Unit<Temperature> DefaultDisplayUnit => Celsius;

        public static Unit<Temperature> Celsius
        {
            get
            {
                return new Unit<Temperature>()
                {
                    Name = "Celsius",
                    DisplayName = LocalizedText.Temperature_Celsius_DisplayName,
                    FromStorageUnit = (celsius) => celsius,
                    ToStorageUnit = (celsius) => celsius,
                    Precision = 1
                };
            }
        }

        /// <summary>
        /// Double literals keep 9/5 from becoming integer 1. For example, 100 °C gives 212 °F, and
        /// ToStorageUnit reverses it exactly, so -40 stays -40 in both directions.
        /// </summary>
        public static Unit<Temperature> Fahrenheit
        {
            get
            {
                return new Unit<Temperature>()
                {
                    Name = "Fahrenheit",
                    DisplayName = LocalizedText.Temperature_Fahrenheit_DisplayName,
                    FromStorageUnit = (celsius) => celsius * (9.0 / 5.0) + 32,
                    ToStorageUnit = (fahrenheit) => (fahrenheit - 32) * (5.0 / 9.0),
                    Precision = 1
                };
            }
        }

        /// <summary>
        /// Each read builds a new array of freshly created units.
        /// </summary>
        public static Unit<Temperature>[] Units => new[] {
            Celsius,
            Fahrenheit
        };
    }
}
