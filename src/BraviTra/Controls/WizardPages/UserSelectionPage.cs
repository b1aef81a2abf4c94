using System;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Controls.WizardPages
{
    /// <summary>
    /// Base of the wizard pages that pick a user: the chosen user goes on the issue or the return,
    /// and the wizard moves on to the activity (issue) or the return check (return), or first to
    /// the asset where none is known yet (a manual issue or return), as the PIN page does.
    /// </summary>
    public abstract class UserSelectionPage : IssueReturnWizardPage
    {
        protected UserSelectionPage(EnterUserPageMode mode)
        {
            PageMode = mode;
        }

        public EnterUserPageMode PageMode { get; }

        /// <summary>A null user stands for a skipped user entry.</summary>
        protected void OnUserSelected(User user)
        {
            switch (PageMode)
            {
                case EnterUserPageMode.AssignUserOnIssue:
                    ViewModel.IssueViewModel.User = user;
                    // A manual issue has no asset yet: its zone and asset are asked for first.
                    Navigate(() => ViewModel.IssueViewModel.Asset == null ? new EnterZonePage() : new EnterActivityPage());
                    break;

                case EnterUserPageMode.AssignUserOnReturn:
                    ViewModel.ReturnViewModel.User = user;
                    Navigate(() => new ReturnCheckInProgressPage());
                    break;

                case EnterUserPageMode.ConfirmUserOnReturn:
                    // The user confirming a return must be the one it was issued to, when known.
                    if (user is not null && ViewModel.ReturnViewModel.User is not null && user.ID != ViewModel.ReturnViewModel.User.ID)
                    {
                        throw new InvalidOperationException(QualaNor.Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnWizard_EnterUserPage_UserNotFound);
                    }

                    ViewModel.ReturnViewModel.User ??= user;
                    // A manual return has no asset yet: it is asked for first.
                    Navigate(() => ViewModel.ReturnViewModel.Asset == null ? new EnterAssetPage(EnterAssetPageMode.ConfirmAssetOnReturn) : new ReturnCheckInProgressPage());
                    break;
            }
        }
    }
}
