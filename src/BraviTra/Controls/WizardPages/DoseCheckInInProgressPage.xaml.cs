/*
 * Drives a wizard step that waits for a sensor read to finish and then chooses the next page. The
 * page watches the view model's Error and Info properties and also checks them on arrival. Each
 * trigger runs OnReadCompleted, which sends an error to ErrorPage and an invalid read to
 * InvalidSensorPage. A valid read starts a check-in, which leads to the clear-in-progress page on
 * success or to a failure page otherwise.
 */
using BraviTra.Core.ViewModels;
using BraviTra.Resources;

using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Sylenix.Logging;

using Microsoft.Extensions.Logging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DoseCheckInInProgressPage : IssueReturnWizardPage
	{
		private static ILogger log => LogHelper.GetLogger<DoseCheckInInProgressPage>();
		public DoseCheckInInProgressPage ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged()
		{
			if (ViewModel != null)
			{
				// Detaching before attaching keeps one view model from holding the same handler
				// twice when the binding context changes again.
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

		private async void OnReadCompleted ()
		{
			if (ViewModel != null)
			{
				// Error is checked before Info, so an error wins when both are set.
				if (ViewModel.Error != null)
				{
					Navigate (() => new ErrorPage ());
				}
				else if (ViewModel.Info != null)
				{
					if (!ViewModel.Info.IsValid)
					{
						Navigate (() => new InvalidSensorPage ());
					}
					else
					{
						log.Debug (m => m ("Starting dose check in process on {0}.", ViewModel?.Session?.DiscoveredEpd));
						// Only a valid Info reaches the check-in; a null Info leaves the page
						// waiting.
						await StartDoseCheckInProcess ();
					}
				}
			}
		}

		private async Task StartDoseCheckInProcess ()
		{
			try
			{
				var response = await ViewModel.CheckInEpd ().ConfigureAwait (false);

				// A failed response and a thrown exception both end on IssueFailurePage, the first
				// with localized text and the second with the exception.
				if (response.Successful)
				{
					log.Debug (m => m ("Checked in {0}.", ViewModel?.Session?.DiscoveredEpd));
					Navigate (() => new DoseCheckInClearInProgressPage ());
				}
				else
				{
					log.Error (m => m ("Failed to check in {0}", ViewModel?.Session?.DiscoveredEpd));
					Navigate (() => new IssueFailurePage (LocalizedText.IssueReturnWizard_DoseCheckInInProgressPage_FailedToCheckInError));
				}
			}
			catch (Exception er) 
			{
				log.Error ("An error occurred when clearing the sensor.", er);
				Navigate (() => new IssueFailurePage (er));
			}
		}

		public override void OnNavigatedTo ()
		{
			base.OnNavigatedTo ();
			// Rechecks here so a read that finished before this page was shown still moves the
			// wizard on.
			OnReadCompleted ();
		}
	}
}
