/*
 * Base save request that the batch and range requests extend: the asset, plus an optional zone id
 * and an optional label-printer template id.
 */
using System;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Mvc.Controllers.Abstractions
{
    public abstract class AssetSaveRequest<TAsset> where TAsset : Asset
    {
        public TAsset Asset { get; set; }
        public Guid? ZoneId { get; set; }
        public Guid? LabelPrinterTemplateId { get; set; }
    }
}
