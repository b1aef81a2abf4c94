/*
 * Carries Hp10Dose and Hp07Dose values, each marked with the Dose unit, together with each dose as
 * a percentage of its limit. Every member is nullable.
 */
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace BraviTra.Core.ViewModels.Server.Responses {
  public class DoseMargin {
    #region Properties

    [UnitType(typeof(Dose))]
    public double? Hp10Dose { get; set; }
    [UnitType(typeof(Dose))]
    public double? Hp07Dose { get; set; }
    public double? Hp10DoseLimitPercent { get; set; }
    public double? Hp07DoseLimitPercent { get; set; }

    #endregion
  }
}
