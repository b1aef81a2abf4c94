/*
 * Decides whether a new return record is needed: both results must be BaseEpdResult, and the
 * sensor's IssueCount must not equal the issue count plus one. For example, issue 4 with sensor 5
 * gives false, and sensor 6 gives true.
 */
using QualaNor.SensorTypes.Epd.Abstractions;

namespace BraviTra.Core.ViewModels.Server.Responses {
  public static class IssueReturnInfoExtensions {
    #region Methods

    public static bool IsNewReturnRecordNeeded(this IssueReturnInfo info) {
      return info.SensorResult is BaseEpdResult sensorResult
             && info.IssueResult is BaseEpdResult issueResult
             && !(issueResult.IssueCount + 1).Equals(sensorResult.IssueCount);
    }
    #endregion
  }
}
