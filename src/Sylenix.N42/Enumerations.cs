/*
 * Defines the fixed sets of names that N42 attributes and elements are parsed into, mostly units
 * plus instrument, calibration and spectrum kinds. Parsing elsewhere matches text against these
 * member names, so an underscore name such as C_per_kg only matches text spelled that way.
 */
namespace Sylenix.N42
{
    internal enum AbsorbedDoseUnits { uGy, mGy, Gy, rad }
    public enum ActivityUnits { mBq, Bq, kBq, MBq, nCi, uCi, mCi, Ci, kCi, MCi }

    internal enum CalibrationType { Energy, AbsoluteEfficiency, IntrinsicFullEnergyPeakEfficiency, IntrinsicTotalEfficiency, FWHM, CountsToDose, CountsToAbsorbedDose, CountsToExposure, Other }
    public enum CountRateUnits { CPS, CPM }
    internal enum DoseUnits { urem, mrem, rem, uSv, mSv, Sv }
    internal enum EnergyUnits { eV, keV, MeV }
    public enum EquationType { Polynomial, Pade, Exponential, PolyLogarithmic, FullRangeFraction, Other }
    internal enum ExposureUnits { C_per_kg, uR, mR, R }
    internal enum FWHMUnits { Energy, Channels }
    public enum GrossCountDetectorType { Alpha, Beta, Gamma, Neutron, Other }
    public enum InstrumentMode { Measure, Calibrate, Test, Other }
    public enum InstrumentType { PortalMonitor, SpecPortal, RadionuclideIdentifier, PersonalRadiationDetector, SurveyMeter, Spectrometer, Other }
    internal enum QualityStatus { Good, Bad, Suspect, Missing }
    /// <summary>
    /// Item is value 0, so a spectrum whose SourceType element is missing or empty reads as Item.
    /// </summary>
    public enum SourceType { Item, Background, Calibration, Other}
    internal enum SpectrumCompressionType { None, CountedZeroes }
    internal enum SpectrumType { PHA, MCS, Other }
    internal enum SpeedUnits { kph, m_per_s, mph, fps }
}
