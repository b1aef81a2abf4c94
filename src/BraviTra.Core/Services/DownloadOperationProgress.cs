/*
 * Immutable count/total pair describing download progress, with a completion fraction and a way to
 * merge several progresses into one.
 */
using System.Linq;

namespace BraviTra.Core.Services
{
    public class DownloadOperationProgress
    {
        public DownloadOperationProgress(int count, int total)
        {
            Count = count;
            Total = total;
        }

        public int Count { get; }
        public int Total { get; }

        public double ProgressPercent
        {
            get
            {
                // An empty total counts as complete: 0/0 gives 1. Otherwise 3/4 gives 0.75, a
                // fraction rather than 0 to 100.
                return Total == 0
                    ? 1
                    : (double)Count / Total;
            }
        }

        public override string ToString()
        {
            return $"{Count}/{Total} ({ProgressPercent:P})";
        }

        /// <summary>
        /// Sums counts and totals, so 2/4 and 6/6 combine to 8/10 (0.8), not the mean 0.75; no
        /// arguments gives 0/0, which reads as complete.
        /// </summary>
        public static DownloadOperationProgress Combine(params DownloadOperationProgress[] progressCollection)
        {
            var count = progressCollection.Sum(m => m.Count);
            var total = progressCollection.Sum(m => m.Total);

            return new DownloadOperationProgress(count, total);
        }
    }
}
