/*
 * Describes one sensor's issue/return state as returned by the server. Readiness to issue or
 * return is derived from the sensor result when it is an EPD result, and otherwise from IsIssued.
 */
namespace BraviTra.Core.ViewModels.Server.Responses
{
    using System;
    using QualaNor.SensorTypes;
    using QualaNor.SensorTypes.Epd.Abstractions;

    public class IssueReturnInfo
    {
        public string SerialNo { get; set; }

        public Guid SensorId { get; set; }

        public bool IsIssued { get; set; }

        public IssueReturnRecord Record { get; set; }

        public SensorResult SensorResult { get; set; }

        public SensorResult IssueResult { get; set; }

        public bool IsValid { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Formats as "TypeName/SerialNo", using "Unknown" when SensorType or its name is null.
        /// </summary>
        public string SensorFullName
        {
            get { return string.Format("{0}/{1}", SensorType?.Name ?? "Unknown", this.SerialNo); }
        }

        /// <summary>
        /// Always the opposite of IsReadyToIssue, so exactly one of the two is true.
        /// </summary>
        public bool IsReadyToReturn => !this.IsReadyToIssue;

        public bool IsReadyToIssue
        {
            get
            {
                // An EPD result's own IsIssued flag takes precedence over this object's IsIssued.
                // Any other result, including null, falls back to IsIssued.
                switch ( this.SensorResult )
                {
                    case BaseEpdResult epdResult:
                        return !epdResult.IsIssued;

                    default:
                        return !this.IsIssued;
                }
            }
        }

        public AssetType SensorType { get; set; }
    }
}
