namespace QualaNor.Core.Senders.Web
{
    /// <summary>
    /// Content of one web push sent to every subscriber of Topic.
    /// </summary>
    public class PushMessage
    {
        public string Topic { get; set; }

        public string RecipientName { get; set; }

        /// <summary>
        /// The title
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The body of the push message.
        /// </summary>
        public string TextContent { get; set; }

        
        /// <summary>
        /// Page opened when the notification is clicked.
        /// </summary>
        public string TargetUrl { get; set; }
    }
}
