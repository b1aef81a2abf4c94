namespace BraviTra.Reader
{
    /// <summary>
    /// A warning raised while an EPD is issued or returned: where it came from and what it says.
    /// </summary>
    public class EpdIssueReturnWarning
    {
        public EpdIssueReturnWarning()
        {
        }

        public EpdIssueReturnWarning(string source, string message)
        {
            Source = source;
            Message = message;
        }

        public string Source { get; set; }

        public string Message { get; set; }
    }
}
