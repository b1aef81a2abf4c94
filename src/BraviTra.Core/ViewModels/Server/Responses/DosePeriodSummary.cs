/*
 * Gives one user's Hp10Dose and Hp07Dose totals for a period, named by PeriodType and
 * PeriodStartDate, with an Entity id.
 */
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using System;

namespace BraviTra.Core.ViewModels.Server.Responses {
  public class DosePeriodSummary : Entity {
    #region Properties

    [UnitType(typeof(Dose))]
    public double Hp10Dose { get; set; }
    [UnitType(typeof(Dose))]
    public double Hp07Dose { get; set; }
    public Guid UserId { get; set; }
    public DosePeriodType PeriodType { get; set; }
    public DateOnly PeriodStartDate { get; set; }


    #endregion
  }
}
