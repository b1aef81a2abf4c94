/*
 * Holds the starting batch number as a string, defaulting to "00000001".
 */
namespace QualaNor.Core.Options
{
    public class BatchOptions
    {
        public string InitialBatchNumber { get; set; } = "00000001";
    }
}
