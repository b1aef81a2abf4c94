/*
 * Defines the PackEye reading as a Measurement subclass whose values are plain auto-properties
 * with no logic of their own, each described only by attributes: an Order number, a Display
 * resource key with the resource type that holds it, a UnitType on the numeric values and an
 * AlarmClassification on the boolean flags.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using QualaNor.SensorTypes.PackEye.Resources.Strings;
using QualaNor.Providers;
using LocalizedText = QualaNor.SensorTypes.Resources.LocalizedText;

namespace QualaNor.SensorTypes.PackEye
{
    /// <summary>
    /// Adds eleven values to those Measurement carries, four doubles and seven alarm booleans, and
    /// the Order numbers rise in declaration order from 101 to 403 with gaps between the groups.
    /// </summary>
    public class PackEyeMeasurement : Measurement
    {

        #region Properties

        /// <summary>
        /// The gamma dose rate is tagged with the DoseRate unit type, while the two count rates
        /// below share CountRate.
        /// </summary>
        [Order(101.0)]
        [Display("GammaDoseRate", typeof(PackEyeText))]
        [UnitType(typeof(DoseRate))]
        public double GammaDoseRate { get; set; }

        [Order(110.0)]
        [Display("GammaCountRate", typeof(PackEyeText))]
        [UnitType(typeof(CountRate))]
        public double GammaCountRate { get; set; }

        [Order(200.0)]
        [Display("NeutronCountRate", typeof(PackEyeText))]
        [UnitType(typeof(CountRate))]
        public double NeutronCountRate { get; set; }

        /// <summary>
        /// Temperature takes its display key from the shared LocalizedText resources instead of
        /// PackEyeText, as NeutronAlarm below also does, so its key names an entry of that type.
        /// </summary>
        [Order(300.0)]
        [Display("Temperature", typeof(LocalizedText))]
        [UnitType(typeof(Temperature))]
        public double Temperature { get; set; }

        /// <summary>
        /// The alarm flags carry an AlarmClassification instead of a UnitType, since they are
        /// booleans with no unit.
        /// </summary>
        [Order(310.0)]
        [Display("GammaAlarm", typeof(PackEyeText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool GammaAlarm { get; set; }

        [Order(311.0)]
        [Display("NeutronAlarm", typeof(LocalizedText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool NeutronAlarm { get; set; }

        [Order(312.0)]
        [Display("NaturalAlarm", typeof(PackEyeText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool NaturalAlarm { get; set; }
        
        [Order(400.0)]
        [Display("ArtificialLowNbrCsAlarm", typeof(PackEyeText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool ArtificialLowNbrCsAlarm { get; set; }
        
        [Order(401.0)]
        [Display("ArtificialHighNbrCoAlarm", typeof(PackEyeText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool ArtificialHighNbrCoAlarm { get; set; }
        
        [Order(402.0)]
        [Display("ArtificialLowNbr1aAlarm", typeof(PackEyeText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool ArtificialLowNbr1aAlarm { get; set; }

        [Order(403.0)]
        [Display("ArtificialLowNbr1bAlarm", typeof(PackEyeText))]
        [AlarmClassification(AlarmClassification.Alarm)]
        public bool ArtificialLowNbr1bAlarm { get; set; }
        

        #endregion

    }
}
