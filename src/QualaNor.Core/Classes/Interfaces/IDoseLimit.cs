namespace QualaNor.Core.Classes.Interfaces
{
  /// <summary>
  /// Hp10 and Hp07 dose limits; null means no limit for that quantity.
  /// </summary>
  public interface IDoseLimit
  {
    double? Hp10DoseLimit { get; }
    double? Hp07DoseLimit { get; }
  }
}
