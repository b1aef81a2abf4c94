/*
 * Adds a from/to serial pair to the save request and expands it into every integer serial between
 * them, inclusive, as strings.
 */
using QualaNor.Core.DbModels.Abstract;
using System;
using System.Linq;

namespace QualaNor.Mvc.Controllers.Abstractions
{
    public abstract class AssetSaveRangeRequest<TAsset> : AssetSaveRequest<TAsset> where TAsset : Asset
    {
        public string SerialNoFrom { get; set; }
        public string SerialNoTo { get; set; }

        public string[] GetSerialNos()
        {
            if(!int.TryParse(SerialNoFrom, out int from) || !int.TryParse(SerialNoTo, out int to))
                throw new InvalidOperationException($"The serial numbers in a save range request must both be integers.");

            // The order of the bounds does not matter. From "12" and to "10" give lower 10 and
            // count 3, which yields "10", "11", "12".
            var lower = Math.Min(from, to);
            var count = Math.Abs(to - from) + 1;

            return Enumerable.Range(lower, count).Select(n => n.ToString()).ToArray();
        }
    }
}
