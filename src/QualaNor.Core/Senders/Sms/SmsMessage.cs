namespace QualaNor.Core.Senders.Sms
{
    /// <summary>
    /// One outgoing SMS. The recipient number may omit the country code.
    /// </summary>
    public class SmsMessage
    {
        /// <summary>
        /// The phone number to SMS message to.
        /// </summary>
        public string TelephoneNumber { get; set; }

        /// <summary>
        /// The message to SMS.
        /// </summary>
        public string Message { get; set; }
    }
}
