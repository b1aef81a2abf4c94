/*
 * When shown, this wizard page reads the view model's state and decides where the return flow goes
 * next. An error leads to an error page. Otherwise, given info, it prepares a return request,
 * checks whether the return can go ahead, and queues one confirmation page per check result,
 * followed by an in-progress page chosen by the configured return mode. Any exception is logged
 * and sends the user to a failure page.
 */
using BraviTra.Core;
using BraviTra.Core.Net;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnCheckInProgressPage : IssueReturnWizardPage
    {
        /// <summary>
        /// Expression-bodied, so LogHelper is asked for the logger on every use rather than once.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<ReturnCheckInProgressPage>();

        public ReturnCheckInProgressPage()
        {
            InitializeComponent();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            // Not awaited, so OnNavigatedTo returns before the check and the navigation finish.
            OnReadCompleted();
        }

        /// <summary>
        /// Being async void, callers cannot observe its failures, so the catch below is the only
        /// place errors are handled.
        /// </summary>
        private async void OnReadCompleted()
        {
            try
            {
                // With no view model, or neither Error nor Info set, nothing happens and the page
                // stays put.
                if (ViewModel != null)
                {
                    // Error is checked first, so it wins even when Info is also set.
                    if (ViewModel.Error != null)
                    {
                        Navigate(() => new ErrorPage());
                    }
                    else if (ViewModel.Info != null)
                    {
                        // Awaiting on the captured context means the rest of this method,
                        // navigation included, resumes on the UI thread.
                        var request = await ViewModel.PrepareReturnRequest();
                        var results = await ViewModel.CheckCanReturn(request);
                        var pages = new List<IssueReturnWizardPage>();
                        if (results.Any())
                        {
                            // Display any confirmations
                            var confirmationsPages = results
                                .Select(result => new ReturnCheckConfirmationPage() { ReturnCheckResult = result })
                                .Cast<IssueReturnWizardPage>()
                                .ToList();
                            // For two results the queue becomes confirmation, confirmation, then
                            // the in-progress page added next.
                            pages.AddRange(confirmationsPages);

                            // Append the next page
                            if(Settings.Instance.IssueReturnMode == IssueReturnMode.TaskTransfer)
                            {
                                pages.Add(new TaskTransferInProgressPage(results, request));
                            } else
                            {
                                pages.Add(new ReturnInProgressPage(results, request));
                            }
                            
                        } else
                        {
                            // No confirmations? Carry on with the return flow
                            if(Settings.Instance.IssueReturnMode == IssueReturnMode.TaskTransfer)
                            {
                                pages.Add(new TaskTransferInProgressPage(Array.Empty<ReturnCheckResult>(), request));
                            } else
                            {
                                pages.Add(new ReturnInProgressPage(Array.Empty<ReturnCheckResult>(), request));
                            }
                        }

                        // Queue the pages after this one and move on
                        var frame = Frame;
                        // Without a frame the built pages are dropped and no navigation happens.
                        if (frame != null)
                        {
                            // Clearing first leaves only the newly built pages ahead of this one.
                            frame.ClearForwardStack();
                            frame.NavigationStack.AddRange(pages);
                            frame.GoForward();
                        }
                    }
                }
            }
            catch(Exception er)
            {
                log.Error("An error occurred when returning the EPD.", er);
                Navigate(() => new ReturnFailurePage(er));
            }
        }
    }
}
