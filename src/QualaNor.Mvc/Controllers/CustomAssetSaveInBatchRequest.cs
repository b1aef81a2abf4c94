using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers;

/// <remarks>
/// BatchGrid does not support the UniqueCode property.
/// </remarks>
[JSViewModel]
public class CustomAssetSaveInBatchRequest : AssetSaveRequest<CustomAsset>
{
    /// <summary>
    /// Sent alongside the asset because the batch grid cannot edit the asset's own code fields.
    /// </summary>
    public string? SerialNo { get; set; }
}
