/*
 * Holds the starting user number as a string, defaulting to "1".
 */
namespace QualaNor.Core.Options
{
    public class UserNumberOptions
    {
        public string InitialUserNumber { get; set; } = "1";
    }
}
