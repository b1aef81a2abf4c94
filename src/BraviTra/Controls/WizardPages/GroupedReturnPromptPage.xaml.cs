using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

/// <summary>
/// A page displayed on Issue/Return task (grouped mode)
/// after staging a device, allowing the user to scan the next asset or proceed to check in.
/// </summary>
[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class GroupedReturnPromptPage : IssueReturnWizardPage
{
    public GroupedReturnPromptPage()
    {
        InitializeComponent();
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();
    }

    void ReturnAnotherBtn_OnTapped( object sender, EventArgs e )
    {
        // Loops back to confirm the next asset. The grouped flag tells the asset page it was
        // opened from this prompt.
        Navigate( () => new EnterAssetPage( EnterAssetPageMode.ConfirmAssetOnReturn,
            isContinuing: true ) );
    }

    void ContinueBtn_OnTapped( object sender, EventArgs e )
    {
        // Stops staging and goes on to check in all devices staged so far.
        Navigate( () => new ReturnCheckInProgressPage() );
    }
}
