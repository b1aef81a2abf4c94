namespace QualaNor.Core.Senders.Email;

public class EmailMessage
{
    public string Recipient { get; set; }
    public string Subject { get; set; }
    /// <summary>
    /// Plain-text body for mail clients that cannot show HTML; both bodies are sent together.
    /// </summary>
    public string TextContent { get; set; } // Email client without support for HTML or fallback to text only
    public string HtmlContent { get; set; }
}
