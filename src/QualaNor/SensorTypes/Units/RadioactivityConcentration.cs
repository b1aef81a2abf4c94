/*
 * Defines the radioactivity-concentration units, each holding lambdas that convert to and from a
 * shared storage unit of becquerels per litre. Any two units convert by passing through that
 * stored value. Each static property builds a new Unit on every read, and these instances compare
 * equal by type and Name.
 */
using QualaNor.SensorTypes.Resources;
using System;

namespace QualaNor.SensorTypes.Units
{
    public class RadioactivityConcentration : IUnitType<RadioactivityConcentration>
    {
        /// <summary>
        /// Values are stored in Bq/L, so BequerelsPerLitre converts with identity lambdas, and
        /// every other unit's factors are relative to it.
        /// </summary>
        public Unit<RadioactivityConcentration> StorageUnit => BequerelsPerLitre;
        public Unit<RadioactivityConcentration> DefaultDisplayUnit => BequerelsPerCubicCentimetre;

        public static Unit<RadioactivityConcentration> BequerelsPerLitre
        {
            get
            {
                return new Unit<RadioactivityConcentration>()
                {
                    Name = "Bequerels per Litre",
                    DisplayName = LocalizedText.RadioactivityConcentration_BequerelPerLitre_DisplayName,
                    FromStorageUnit = (Bq) => Bq,
                    ToStorageUnit = (Bq) => Bq,
                    Precision = 1
                };
            }
        }

        /// <summary>
        /// One litre is 1000 cm³, so a per-litre value is divided by 1000: 2500 Bq/L reads as 2.5
        /// Bq/cm³, and ToStorageUnit multiplies back.
        /// </summary>
        public static Unit<RadioactivityConcentration> BequerelsPerCubicCentimetre
        {
            get
            {
                return new Unit<RadioactivityConcentration>()
                {
                    Name = "Bequerels per Cubic Centimetre",
                    DisplayName = LocalizedText.RadioactivityConcentration_BequerelsPerCubicCentimetre_DisplayName,
                    FromStorageUnit = (Bq) => Bq / 1000,
                    ToStorageUnit = (v) => v * 1000,
                    Precision = 2
                };
            }
        }

        /// <summary>
        /// Divides by 1000 for cm³, then by 3.7×10^4, the becquerels in one microcurie: 37,000,000
        /// Bq/L gives 37,000 Bq/cm³, which is 1 µCi/cm³.
        /// </summary>
        public static Unit<RadioactivityConcentration> MicroCuriesPerCubicCentimeter
        {
            get
            {
                return new Unit<RadioactivityConcentration>()
                {
                    Name = "Microcuries per Cubic Centimetre",
                    DisplayName = LocalizedText.RadioactivityConcentration_MicroCuriesPerCubicCentimeter_DisplayName,
                    FromStorageUnit = (Bq) => Bq / 1000 / (3.7 * Math.Pow(10, 4)),
                    ToStorageUnit = (Ci) => Ci * (3.7 * Math.Pow(10, 4)) * 1000,
                    Precision = 2
                };
            }
            
        }


        /// <summary>
        /// 0.06 combines 60 disintegrations per minute per becquerel with the 1/1000 litre-to-cm³
        /// step, so 1000 Bq/L becomes 60 DPM/cm³.
        /// </summary>
        public static Unit<RadioactivityConcentration> DpmPerCubicCentimetre
        {
            get
            {
                return new Unit<RadioactivityConcentration>()
                {
                    Name = "DPM per Cubic Centimetre",
                    DisplayName = LocalizedText.RadioactivityConcentration_DpmPerCubicCentimetre_DisplayName,
                    FromStorageUnit = (Bq) => Bq * 0.06,
                    ToStorageUnit = (dpm) => dpm / 0.06,
                    Precision = 2
                };
            }
        }

        public static Unit<RadioactivityConcentration>[] Units => new[]
        {
            BequerelsPerLitre,
            BequerelsPerCubicCentimetre,
            MicroCuriesPerCubicCentimeter,
            DpmPerCubicCentimetre
        };
    }
}
