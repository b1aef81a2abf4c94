/*
 * Holds two optional dose limit values behind IDoseLimit; either may be null.
 */
using QualaNor.Core.Classes.Interfaces;

namespace QualaNor.Core.Classes
{
  public class ActivityDoseLimit : IDoseLimit
  {
    public double? Hp10DoseLimit { get; set; }
    public double? Hp07DoseLimit { get; set; }
  }
}
