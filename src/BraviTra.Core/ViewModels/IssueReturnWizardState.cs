/*
 * Reader and EPD insertion states; ReaderNotConnected is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels;

public enum IssueReturnWizardState
{
    ReaderNotConnected,
    EpdNotInserted,
    EpdInserted,
    EpdReinsertedTooSoon,
}
