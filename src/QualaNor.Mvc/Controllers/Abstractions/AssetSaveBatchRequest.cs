/*
 * Adds an explicit array of serial numbers to the base save request, with no logic of its own.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Mvc.Controllers.Abstractions
{
    public abstract class AssetSaveBatchRequest<TAsset> : AssetSaveRequest<TAsset> where TAsset : Asset
    {
        public string[] SerialNos { get; set; }
    }
}
