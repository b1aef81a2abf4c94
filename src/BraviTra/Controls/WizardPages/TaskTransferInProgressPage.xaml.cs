/*
 * Shows the progress step of a return wizard: it watches the view model's Error and Info
 * properties and, once a sensor read result is available, transfers the asset to a task and moves
 * to a success or failure page. The constructor stores the check results and the return request.
 * OnBindingContextChanged hooks property-change handlers that, like OnNavigatedTo, funnel into
 * OnReadCompleted. OnReadCompleted picks the next page or starts StartTaskTransferProcess, which
 * sends the request through the view model and navigates by its outcome.
 */
using Autofac;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels;
using BraviTra.Reader;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TaskTransferInProgressPage : IssueReturnWizardPage
{
    /// <summary>
    /// Set only by the constructor; the check results are copied onto the request's Omissions just
    /// before the transfer call.
    /// </summary>
    private IReadOnlyCollection<ReturnCheckResult> returnCheckResults;
    private NewReturnRequest returnRequest;

    // Get the logger for this class.
    static ILogger log => LogHelper.GetLogger<TaskTransferInProgressPage>();

    public TaskTransferInProgressPage(IReadOnlyCollection<ReturnCheckResult> returnCheckResults, NewReturnRequest returnRequest)
    {
        InitializeComponent();

        this.returnCheckResults = returnCheckResults;
        this.returnRequest = returnRequest;
    }

    protected override void OnBindingContextChanged()
    {
        if (ViewModel != null)
        {
            // Detaching before attaching again means the same handlers are never registered twice
            // on a view model that stays bound.
            ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged);
            ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged);
        }

        base.OnBindingContextChanged();

        if (ViewModel != null)
        {
            ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged);
            ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged);
        }
    }

    private void OnIssueReturnErrorChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
    {
        OnReadCompleted();
    }

    private void OnIssueReturnInfoChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
    {
        OnReadCompleted();
    }

    /// <summary>
    /// Being async void, nothing awaits this method, so the catch below is the only place its
    /// exceptions are handled.
    /// </summary>
    private async void OnReadCompleted()
    {
        try
        {
            if (ViewModel != null)
            {
                // Error is tested first, so an error wins even when Info is also set.
                if (ViewModel.Error != null)
                {
                    Navigate(() => new ErrorPage());
                }
                else if (ViewModel.Info != null)
                {
                    if (!ViewModel.Info.IsValid)
                    {
                        Navigate(() => new InvalidSensorPage());
                    }
                    else if (ViewModel.Info.SensorResult != null)
                    {
                        log.Debug(m => m("Starting task transfer process on {0}.", ViewModel?.IssueViewModel?.Asset?.FullName));
                        await StartTaskTransferProcess();
                    }
                    else
                    {
                        // Info without a SensorResult does nothing here; a later change to Info
                        // runs this check again.
                        log.Debug(m => m("Waiting for Read EPD {0} to complete.", ViewModel?.IssueViewModel?.Asset?.FullName));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when handling the EPD read completed event.", ex);
        }
    }

    private async Task StartTaskTransferProcess()
    {
        try
        {
            var returnRequest = this.returnRequest;
            returnRequest.Omissions = returnCheckResults;
            var apiResponse = await ViewModel.TaskTransfer(returnRequest);

            // A null response counts as a failure, and the failure page then receives a null
            // message.
            if (apiResponse?.Successful ?? false)
            {
                log.Debug(m => m("Transferred {0} to task {1}.", ViewModel?.IssueViewModel?.Asset?.FullName, ViewModel?.IssueViewModel?.Activity?.Name));
                Navigate(() => new IssueSuccessPage());
            }
            else
            {
                log.Error(m => m("Failed to transfer {0} to task {1}. {2}", ViewModel?.IssueViewModel?.Asset?.FullName, ViewModel?.IssueViewModel?.Activity?.Name, apiResponse?.Message));
                Navigate(() => new IssueFailurePage(apiResponse?.Message));
            }
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when task transferring the sensor.", ex);
            Navigate(() => new IssueFailurePage(ex));
        }
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        // Runs the check at once, because Error or Info may already be set before the page
        // appears, and then no change event would trigger it.
        OnReadCompleted();
    }
}
