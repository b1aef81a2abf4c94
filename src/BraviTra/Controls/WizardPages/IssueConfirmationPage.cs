/*
 * The code side of the issue confirmation page. When the page is shown, it loads the asset photo
 * from the issue's bytes. When Issue is tapped, it asks the view model to issue, then moves to the
 * success page, or to the failure page on a failed or missing response or on an exception. The
 * busy state is set for the duration of the call. Equipment rows show each asset's FullName.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages;

/// <summary>
/// The last step before an issue: shows what will be issued, and issues it when Issue is tapped.
/// </summary>
public partial class IssueConfirmationPage
{
    private static ILogger log => LogHelper.GetLogger<IssueConfirmationPage>();

    private IssueConfirmationPage Self;
    private Image AssetPhoto;

    public IssueConfirmationPage()
    {
        InitializeComponent();
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        if (ViewModel?.IssueViewModel?.AssetImageSource is byte[] photo)
        {
            // The factory makes a fresh stream on each call, so the image can be read again from
            // the same bytes.
            AssetPhoto.Source = ImageSource.FromStream(() => new MemoryStream(photo));
        }
    }

    private async void NextButton_Tapped(object sender, EventArgs e)
    {
        try
        {
            SetIsBusy(true);

            var apiResponse = await ViewModel.Issue();

            // A null response counts as a failure.
            if (apiResponse?.Successful ?? false)
            {
                Navigate(() => new IssueSuccessPage());
            }
            else
            {
                log.Error(m => m("Failed to issue {0}. {1}", ViewModel?.IssueViewModel?.Asset?.FullName, apiResponse?.Message));
                // The failure page gets the response message, which may be null when no response
                // came back.
                Navigate(() => new IssueFailurePage(apiResponse?.Message));
            }
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when issuing the sensor.", ex);
            Navigate(() => new IssueFailurePage(ex));
        }
        finally
        {
            // Runs on success, failure and exception alike, so the page never stays busy.
            SetIsBusy(false);
        }
    }

    /// <summary>
    /// The item template of the equipment list: one line per asset, with its full name.
    /// </summary>
    private class AssetRowTemplate
    {
        public object[] parentValues;
        public IssueConfirmationPage root;

        public object LoadDataTemplate()
        {
            // The style is looked up from the page's resources each time a row is built.
            var label = new Label { Style = (Style)root.GetStaticResource("ConfirmationPageValueStyle") };
            label.SetBinding(Label.TextProperty, new Binding("FullName"));
            return label;
        }
    }
}
