using System;
using System.Threading.Tasks;

using BraviTra.Controls.WizardPages;
using BraviTra.Core.ViewModels;

using Sylenix.CS.Models;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

using BraviTra.Resources;

using Xamarin.Forms;

namespace BraviTra.Controls
{
	public partial class ElectronicIssueReturnWizard : ContentView
	{
		#region Fields

		private static ILogger log => LogHelper.GetLogger<ElectronicIssueReturnWizard>();

		#endregion

		#region Constructor

		public ElectronicIssueReturnWizard()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the view model that this view is displaying.
		/// </summary>
		public IssueReturnWizardViewModel ViewModel
		{
			get;
			set;
		}

		/// <summary>
		/// Gets/sets the frame we use to display the current wizard page.
		/// </summary>
		public IssueReturnWizardFrame WizardFrame
		{
			get
			{
				return WizardContentView.Content as IssueReturnWizardFrame;
			}
			set
			{
				WizardContentView.Content = value;
			}
		}

		#endregion

		#region Overrides

		protected override void OnBindingContextChanged()
		{
			// unregister events on the previous view model
			if (ViewModel != null)
			{
				// Detach before replacing ViewModel so the old model no longer drives this view.
				ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(
					m => m.State,
					OnStateChanged,
					false);
			}

			// set the view model
			this.ViewModel = this.BindingContext as IssueReturnWizardViewModel;

			// must set this AFTER our properties
			base.OnBindingContextChanged();

			// add notification on new ViewModel
			if (this.ViewModel != null)
			{
				this.ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(
					m => m.State,
					OnStateChanged,
					false);
			}

			// Run unconditionally so the new view model's current state is applied at once, and a
			// null view model still clears any frame.
			OnStateChanged();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Called when the wizard's state has changed.
		/// </summary>
		private async void OnStateChanged()
		{
			try
			{
				var frame = WizardFrame;

				// Snapshot the view model and frame first: this is async void and both properties
				// can change while the hold page is awaited.
				var safeViewModel = ViewModel;
				var newState = safeViewModel?.State;

				// check if we're closing before the interaction has finished
				if (newState == IssueReturnWizardState.EpdNotInserted && frame != null && safeViewModel != null && safeViewModel.HasInteractionStarted && !frame.CurrentPage.IsEndPage)
				{
					// Cleared before navigating so a repeated Closed notification does not show
					// the failure page again.
					safeViewModel.HasInteractionStarted = false;

					//Show the appropriate error page
					IssueReturnWizardPage page;

					// A non-null IssueViewModel marks an issue; otherwise the action is treated as
					// a return.
					if (safeViewModel.IssueViewModel != null)
					{
						log.Warn(m => m("Premature removal of EPD detected during issue."));

						page = new IssueFailurePage(
							LocalizedText.IssueReturnWizard_PrematureRemoval_Issue);
					}
					else
					{
						log.Warn(m => m("Premature removal of EPD detected during return."));

						page = new ReturnFailurePage(
							LocalizedText.IssueReturnWizard_PrematureRemoval_Return);
					}

					frame.Navigate(
						page,
						false);
				}

				// wait for the current page to time out.
				if (frame != null)
				{
					var holdablePage = 
						frame.CurrentPage as HoldablePage;

					if (holdablePage != null)
					{
						// Disposing the frame cancels this wait, and the TaskCanceledException
						// handler below absorbs it.
						await holdablePage.WaitUntilTimedOut(
							frame.CancellationToken);
					}
				}

				// we're done
				frame?.Dispose();
				// Every state change tears down the current frame. A null Content makes the XAML
				// show the insert-sensor prompt again.
				WizardFrame = null;

				// check if we're starting
				if (newState == IssueReturnWizardState.EpdInserted && WizardFrame == null)
				{
					// create a wizard frame
					frame = new IssueReturnWizardFrame(
						this.ViewModel);

					WizardFrame = frame;

					// no interaction so far
					if (safeViewModel != null)
					{
						safeViewModel.HasInteractionStarted = false;
					}

					// start by reading the EPD
					var page = new ReadingEpdPage();

					frame.Navigate(
						page,
						false);
				}
			}
			catch (TaskCanceledException)
			{
				// this happens when we dispose of the wizard frame while a page is waiting.
				// just ignore it
			}
			catch (Exception e)
			{
				log.Error(
					m => m("An error occurred when handling a state change."),
					e);
			}
		}

		#endregion
	}
}
