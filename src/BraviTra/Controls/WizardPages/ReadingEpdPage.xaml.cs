/*
 * Chooses the next wizard page after a dosimeter read, using the wizard view model's Error and
 * Info together with the terminal mode and the issue/return mode from Settings. The same decision
 * runs when the page is navigated to and each time Error or Info changes on the view model. Those
 * change handlers are moved from one view model to the next whenever the binding context changes.
 * All routing goes through OnReadCompleted, which hands a page factory to Navigate, sometimes
 * starting the issue or return process first. Any exception it raises is logged rather than
 * rethrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using BraviTra.Core;
using BraviTra.Core.ViewModels;
using BraviTra.Resources;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Xamarin.Forms.Xaml;


namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadingEpdPage
    {
        /// <summary>
        /// An expression-bodied property, so LogHelper is asked for the logger on every access
        /// instead of the logger being stored in a field.
        /// </summary>
        [SuppressMessage("ReSharper", "StaticMemberInGenericType")]
        private static ILogger log => LogHelper.GetLogger<ReadingEpdPage>();


        public ReadingEpdPage()
        {
            InitializeComponent();
        }


        protected override void OnBindingContextChanged()
        {
            if (ViewModel != null)
            {
                // Detaching before the base call and attaching after it leaves exactly one
                // subscription per property, even when the view model has not changed.
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged, false);
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged, false);
            }

            base.OnBindingContextChanged();

            if (ViewModel != null)
            {
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged, false);
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged, false);
            }
        }


        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // Runs the decision right away, so a read that completed before this page appeared is
            // still acted on.
            OnReadCompleted();
        }


#pragma warning disable VSTHRD100

        /// <summary>
        /// Error and Info changes share one decision path, so whichever arrives last sees the
        /// complete state.
        /// </summary>
        private void OnIssueReturnErrorChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
        {
            OnReadCompleted();
        }


        private void OnIssueReturnInfoChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
        {
            OnReadCompleted();
        }


        /// <summary>
        /// Because this is async void, an exception escaping it would surface on the
        /// synchronization context; the whole body is wrapped so failures are only logged.
        /// </summary>
        private async void OnReadCompleted()
        {
            try
            {
                // Copied to a local so that the awaits and the page-factory lambdas below all use
                // one instance.
                var viewModel = ViewModel;
                if (viewModel != null)
                {
                    // An error takes precedence over any Info that is also present.
                    if (viewModel.Error != null)
                    {
                        Navigate(() => new ErrorPage());
                        return;
                    }

                    // With neither Error nor Info set, nothing happens and the page waits for the
                    // next property change.
                    if (viewModel.Info != null)
                    {
                        // The issue/return mode is read once and reused by every branch below.
                        var mode = Settings.Instance.IssueReturnMode;
                        if (viewModel.Info.IsValid)
                        {
                            // The terminal mode is checked before the device state. In ClearDose
                            // mode the confirm page is shown whatever the Info flags are.
                            if (Settings.Instance.TerminalMode == TerminalMode.ClearDose)
                            {
                                Navigate(() => new ConfirmDoseClearPage());
                                return;
                            }
                            else if (Settings.Instance.TerminalMode == TerminalMode.DoseCheckIn)
                            {
                                // In DoseCheckIn mode with no sensor result, the chain ends here
                                // and no navigation happens.
                                if (viewModel.Info.SensorResult != null)
                                {
                                    Navigate(() => new ConfirmDoseCheckInPage());
                                    return;
                                }
                            }
                            else if (Settings.Instance.TerminalMode == TerminalMode.DoseCheckIn)
                            {
                                if (viewModel.Info.SensorResult != null)
                                {
                                    Navigate(async () =>
                                    {
                                        if (viewModel != null)
                                        {
                                            var page = new EnterActivityPage();
                                            await viewModel.StartIssueProcess().ConfigureAwait(true);
                                            return page;
                                        }

                                        return null;
                                    });
                                    return;
                                }
                            }
                            else if (viewModel.Info.IsReadyToIssue && !viewModel.Info.IsIssued && viewModel.Info.SensorResult == null)
                            {
                                Navigate(async () =>
                                {
                                    if (viewModel != null)
                                    {
                                        var page = new EnterUserPage(EnterUserPageMode.AssignUserOnIssue);
                                        await viewModel.StartIssueProcess().ConfigureAwait(true);
                                        return page;
                                    }

                                    return null;
                                });
                                return;
                            }
                            else if (viewModel.Info.IsReadyToIssue)
                            {
                                // Reached when the device is ready to issue but is issued or holds
                                // a result. Issuing is refused unless the mode allows it.
                                if (mode == IssueReturnMode.Auto || mode == IssueReturnMode.IssueOnly)
                                {
                                    Navigate(async () =>
                                    {
                                        // The wearer is asked for before every issue.
                                        IssueReturnWizardPage page = new EnterUserPage(EnterUserPageMode.AssignUserOnIssue);

                                        await viewModel.StartIssueProcess().ConfigureAwait(true);
                                        return page;
                                    });
                                    return;
                                }
                                else
                                {
                                    // ReturnOnly gets its own message. Every other mode that
                                    // reaches this point (any mode except Auto and IssueOnly) gets
                                    // the task-transfer message.
                                    var errorMessage = mode == IssueReturnMode.ReturnOnly ? CustomResourceManager.GetCustomResourceOrDefault("IssueReturnWizard_ReadingEpdPage_IssueOnReturnOnlyError", typeof(QualaNor.Client.Shared.Resources.BraviTra.LocalizedText)) : CustomResourceManager.GetCustomResourceOrDefault("IssueReturnWizard_ReadingEpdPage_IssueOnTaskTransferError", typeof(QualaNor.Client.Shared.Resources.BraviTra.LocalizedText));
                                    Navigate(() => new IssueFailurePage(errorMessage));
                                }

                                return;
                            }
                            else if (viewModel.Info.SensorResult != null)
                            {
                                if (mode == IssueReturnMode.Auto || mode == IssueReturnMode.ReturnOnly)
                                {
                                    // ReturnViewModel.User is read only after StartReturnProcess
                                    // has completed.
                                    await viewModel.StartReturnProcess().ConfigureAwait(true);
                                    // An anonymous result with no resolved user cannot be returned
                                    // to anyone, so the user is offered the return options
                                    // instead.
                                    if (viewModel.ReturnViewModel.User == null && viewModel.Info.SensorResult is BaseEpdResult epdResult && epdResult.IsAnonymous())
                                    {
                                        Navigate(() => new ReturnOptionsPage());
                                        return;
                                    }

                                    // The setting decides whether the wearer must confirm their
                                    // identity or the check-in proceeds directly.
                                    if (Settings.Instance.IsUserEntryRequiredOnReturn)
                                    {
                                        Navigate(() => new EnterUserPage(EnterUserPageMode.ConfirmUserOnReturn));
                                    }
                                    else
                                    {
                                        Navigate(() => new ReturnCheckInProgressPage());
                                    }
                                }
                                else if (mode == IssueReturnMode.IssueReturnOnIssue)
                                {
                                    // Issue is started before return. The issue's user is then
                                    // copied from the return, so the device is reissued to the
                                    // wearer who just returned it.
                                    await viewModel.StartIssueProcess().ConfigureAwait(true);
                                    await viewModel.StartReturnProcess().ConfigureAwait(true);
                                    viewModel.IssueViewModel.User = viewModel.ReturnViewModel.User;
                                    Navigate(() => new EnterActivityPage());
                                }
                                else
                                {
                                    // Reached for modes other than Auto, ReturnOnly and
                                    // IssueReturnOnIssue, where returning is not allowed.
                                    var errorMessage =  CustomResourceManager.GetCustomResourceOrDefault("IssueReturnWizard_ReadingEpdPage_ReturnOnIssueOnlyError", typeof(QualaNor.Client.Shared.Resources.BraviTra.LocalizedText));
                                    Navigate(() => new ReturnFailurePage(errorMessage));
                                }
                            }
                        }
                        else
                        {
                            // An invalid read ends the flow here, whatever the terminal or
                            // issue/return mode.
                            Navigate(() => new InvalidSensorPage());
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is built through a callback and is only formatted if error logging
                // is enabled.
                log.Error(m => m("An error occurred when handling the read completed event."), ex);
            }
        }
#pragma warning restore VSTHRD100
    }
}
