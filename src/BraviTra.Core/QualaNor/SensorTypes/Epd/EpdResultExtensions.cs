/*
 * Decides whether an EPD result names no identifiable wearer, treating empty values and the two
 * placeholder constants alike.
 */
namespace QualaNor.SensorTypes.Epd
{
    public static class EpdResultExtensions
    {
        public const string ANONYMOUS_WEARER_NAME = "-";
        public const string ANONYMOUS_WEARER_ID = "0";
    
        /// <summary>
        /// Both fields must be blank or placeholders; for example id "0" together with any other
        /// name is not anonymous.
        /// </summary>
        public static bool IsAnonymous(this Abstractions.BaseEpdResult epdResult) =>
            (string.IsNullOrEmpty(epdResult.WearerId) || epdResult.WearerId == ANONYMOUS_WEARER_ID) &&
            (string.IsNullOrEmpty(epdResult.WearerName) || epdResult.WearerName == ANONYMOUS_WEARER_NAME);
    }
}
