/*
 * Carries the unit names in which imported values are expressed, one for each measured quantity,
 * and implements IDisplayUnitSettings.
 */
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes;
using UnitType = QualaNor.SensorTypes.Units;

namespace QualaNor.DataIntegration.Options
{
	/// <summary>
	/// Implements the general set of options used for data imports.
	/// </summary>
	public class ImportOptions : IDisplayUnitSettings
    {
        /// <summary>
        /// Each unit starts as the storage unit name of its quantity type in
        /// QualaNor.SensorTypes.Units. A caller that changes nothing therefore declares every value
        /// in storage units. A new unit object is built for each quantity only to read that name.
        /// </summary>
        public ImportOptions()
        {
            TemperatureUnit = new UnitType.Temperature().StorageUnit.Name;
            DoseUnit = new UnitType.Dose().StorageUnit.Name;
            DoseRateUnit = new UnitType.DoseRate().StorageUnit.Name;
            ExposureRateUnit = new UnitType.ExposureRate().StorageUnit.Name;
            RadioactivityUnit = new UnitType.Radioactivity().StorageUnit.Name;
            CountRateUnit = new UnitType.CountRate().StorageUnit.Name;
            FlowRateUnit = new UnitType.FlowRate().StorageUnit.Name;
            VolumeUnit = new UnitType.Volume().StorageUnit.Name;
            RadioactivityConcentrationUnit = new UnitType.RadioactivityConcentration().StorageUnit.Name;
        }

        /// <summary>
        /// Only unit names are stored, not unit objects, so a misspelled name is not caught by this
        /// class.
        /// </summary>
        public string TemperatureUnit { get; set; }
        public string DoseUnit { get; set; }
		public string DoseRateUnit { get; set; }
		public string ExposureRateUnit { get; set; }
		public string RadioactivityUnit { get; set; }
		public string CountRateUnit { get; set; }
		public string FlowRateUnit { get; set; }
		public string VolumeUnit { get; set; }
		public string RadioactivityConcentrationUnit { get; set; }
	}
}
