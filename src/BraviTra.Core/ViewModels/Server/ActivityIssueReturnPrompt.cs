/*
 * Extends the named prompt with two display flags and the activities it is linked to. Each
 * property raises change notification through SetProperty.
 */
using Sylenix.CS.Models;
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.ViewModels.Server;

public class ActivityIssueReturnPrompt : IssueReturnPrompt
{
    private bool isShownToAllElectronicIssue;
    private bool isRwpFileShown;
    private GuiObservableCollection<Activity> activities;

    public ActivityIssueReturnPrompt()
    {
        // Starts Activities as an empty collection so that a new prompt has no null list.
        activities = new GuiObservableCollection<Activity>();
    }

    public bool IsShownToAllElectronicIssue { get => isShownToAllElectronicIssue; set => SetProperty(ref isShownToAllElectronicIssue,value); }
    public bool IsRwpFileShown { get => isRwpFileShown; set => SetProperty(ref isRwpFileShown, value); }
    public virtual GuiObservableCollection<Activity> Activities { get => activities; set => SetProperty(ref activities, value); }

    public override string ToString() => Name;
}
