namespace QualaNor.Core.Senders.Sms
{
    public class SmsOptions
    {
        public SmsSender SmsSender { get; set; }

        /// <summary>
        /// The phone number allocated to this service for sending SMS messages from
        /// </summary>
        public string FromNumber { get; set; }

        /// <summary>
        /// Used when a number has no country code. It takes a form like "+1" or "+44".
        /// </summary>
        public string DefaultCountryCode { get; set; }
    }
}
