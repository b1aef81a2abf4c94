/*
 * Holds warnings from an issue or return; the list starts empty, not null.
 */
namespace BraviTra.Reader
{
    public class IssueReturnResponse
    {
        public IssueReturnResponse()
        {
            IssueReturnWarnings = new List<EpdIssueReturnWarning>();
        }

        public List<EpdIssueReturnWarning> IssueReturnWarnings { get; set; }
    }
}
