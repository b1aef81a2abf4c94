using SharedText = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText;
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks.Interfaces;
using QualaNor.Core.Classes;
using QualaNor.Modules.IssueReturn.Resources;

namespace QualaNor.Modules.IssueReturn.Validation.ReturnChecks;

// Defined as a JSViewModel so that we can inject it into viewmodels from the viewmodels folder
/// <summary>
/// Checks to determine if the returning of an asset occurs somewhere that does not match the original issue location as specified by the activity
/// </summary>
[JSViewModel]
[Display(nameof(LocalizedText.AssetReturnedToDifferentLocationCheck), typeof(LocalizedText))]
[Description(nameof(LocalizedText.AssetReturnedToDifferentLocationCheck_Description), typeof(LocalizedText))]
public class AssetReturnedToDifferentLocationCheck : IReturnCheck
{
  /// <summary>
  /// Performs the actual check
  /// <para/>
  /// Checks to see that the Zone given is equal to that in the AlternateZone.
  /// <para/>
  /// i.e the user has selected to return the asset in a <see cref="Zone"/> other than that in the AlternateZone
  /// </summary>
  /// <param name="coreDbContext"></param>
  /// <param name="returnCheckParameters"></param>
  /// <returns>If they're inequal, a <see cref="CheckFailResult"/>. Otherwise a <see cref="CheckPassResult"/></returns>
  public CheckResult CheckCanReturn(CoreDbContext coreDbContext, ReturnCheckParameters returnCheckParameters)
  {
    // Starts as a pass, so a missing asset, zone or alternate zone always passes.
    CheckResult returnCheckResult = new CheckPassResult();
    
    Asset? asset = returnCheckParameters.Asset;
    Zone? zone = returnCheckParameters.Zone;
    Zone? alternateZone = returnCheckParameters.AlternateZone;

    // If both zones are assigned, and they are different, log it
    if (zone is not null && asset is not null && alternateZone is not null && alternateZone != zone)
    {
      // Argument order must match the resource placeholders: {0} asset full name, {1} zone name,
      // {2} alternate zone name.
      string failureMessage = string.Format(SharedText.IssueReturnRecordsController_Exception_AssetReturnedToDifferentLocation, asset.FullName, zone.Name, alternateZone.Name);
      returnCheckResult = new CheckFailResult(failureMessage);
    }

    // A different location produces a fail result only; nothing here blocks or changes the return.
    return returnCheckResult;
  }
}
