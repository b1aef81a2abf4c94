using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Classes
{
  /// <summary>
  /// What the return checks look at when an asset is returned.
  /// </summary>
  public class ReturnCheckParameters
  {
    public Asset Asset { get; set; }
    public IssueReturnRecord IssueReturnRecord { get; set; }
    public SensorResult ReturnResult { get; set; }
    public Zone Zone { get; set; }
    public Zone AlternateZone { get; set; }
  }
}
