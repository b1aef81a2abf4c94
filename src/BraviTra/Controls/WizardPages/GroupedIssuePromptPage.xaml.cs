/*
 * Wizard page that offers two routes after an issue: enter another asset, or continue to activity
 * entry, each chosen by tapping a button that navigates to the next page.
 */
using System;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GroupedIssuePromptPage : IssueReturnWizardPage
{
    public GroupedIssuePromptPage() : base()
    {
        InitializeComponent();
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();
    }

    void IssueAnotherBtn_OnTapped(object? sender, EventArgs e) 
    {
        // Returns to asset entry in assign-on-issue mode so another asset can be issued.
        Navigate(() => new EnterAssetPage(EnterAssetPageMode.AssignAssetOnIssue, true));
    }

    void ContinueBtn_OnTapped(object? sender, EventArgs e)
    {
        Navigate(() => new EnterActivityPage());
    }
}
