/*
 * Decides where the return wizard goes next by sending the return request, then moving to an
 * error, success or failure page. The decision runs when the page is navigated to and again each
 * time the view model's Error changes. After a successful return it can also read the sensor's
 * dose profile before showing success. No submission happens when the view model is null, or when
 * it has no Error and no Info.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Net;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Responses;
using QualaNor.SensorTypes;
using QualaNor.Client.Shared;
using QualaNor.Client.Shared.Resources.BraviTra;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReturnInProgressPage : IssueReturnWizardPage
	{
		private IReadOnlyCollection<ReturnCheckResult> returnCheckResults;
		private NewReturnRequest returnRequest;

		/// <summary>
		/// A logger is fetched from LogHelper on each access.
		/// </summary>
		private static ILogger log
		{
			get
			{
				return LogHelper.GetLogger<ReturnInProgressPage>();
			}
		}

		public ReturnInProgressPage(IReadOnlyCollection<ReturnCheckResult> returnCheckResults, NewReturnRequest returnRequest)
		{
			this.InitializeComponent();

			this.returnCheckResults = returnCheckResults;
			this.returnRequest = returnRequest;
		}

		public override void OnNavigatedTo()
		{
			base.OnNavigatedTo();

			this.OnReadCompleted();
		}

		protected override void OnBindingContextChanged()
		{
			// The handler is detached from the view model read before the base call and attached
			// to the one read after it, so the Error subscription follows the current binding
			// context.
			if (this.ViewModel != null) this.ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged, false);

			base.OnBindingContextChanged();

			if (this.ViewModel != null) this.ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged, false);
		}

		private void OnIssueReturnErrorChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
		{
			OnReadCompleted();
		}

		/// <summary>
		/// Because this is async void, the outer catch is what keeps any exception from escaping
		/// the page.
		/// </summary>
		private async void OnReadCompleted()
		{
			try
			{
				if (this.ViewModel != null)
				{
					if (this.ViewModel.Error != null)
					{
						// Nav into failed
						Navigate(() => new ErrorPage());
					}
					else if (this.ViewModel.Info != null)
					{
						var parameter = returnRequest;
						// The check results given to the constructor are attached as Omissions
						// before submission.
						parameter.Omissions = returnCheckResults;

						var r = await this.ViewModel.Return(parameter).ConfigureAwait(false);
						// A null result counts as a failure, just like one with Successful false.
						if (r?.Successful ?? false)
						{
							log.Debug(m => m("Returned {0}.", ViewModel?.ReturnViewModel?.Sensor?.FullName));

							// If the return result is an alarm, read dose profile
							var isAlarmed = ViewModel.Info?.Record?.ReturnResult?.IsAlarmed ?? false;

							// Get the activity of the sensor
							Activity activity = null;

							if (ViewModel.Info?.Record != null)
							{
								if (ViewModel.Info.Record.ActivityId.HasValue)
								{
									var filter = new ActivityIndexFilter()
									{
										EntityId = ViewModel.Info.Record.ActivityId.Value
									};

									// Takes the first activity matching the record's ActivityId,
									// or null if none is found.
									activity = (await ViewModel.GetActivities(filter, true).ConfigureAwait(false))?.FirstOrDefault();
								}

								// Read Dose Profile
								var doseProfileConfiguration = activity?.DoseProfileConfiguration ?? Settings.Instance.TransferDoseProfileConfiguration;

								// If dose profiles are to be read
								if (ViewModel.Info.Record.DateIssued.HasValue)
								{
									// Uses the activity's configuration when there is one,
									// otherwise the global setting. For example, OnDoseAlarm with
									// IsAlarmed false skips the read, while Always reads whatever
									// the result was.
									if (doseProfileConfiguration == DoseProfileConfiguration.Always ||
										(doseProfileConfiguration == DoseProfileConfiguration.OnDoseAlarm && isAlarmed))
									{
										try
										{
											// The read window starts one minute before the issue
											// time. For an issue at 10:00 UTC, it reads from 09:59
											// UTC up to now.
											await ViewModel.ReadDoseProfile(ViewModel?.ReturnViewModel?.Sensor.SensorType,
												ViewModel.Info.Record.ReturnResult,
												ViewModel.Info.Record.DateIssued.Value.AddMinutes(-1).UtcDateTime,
												DateTime.UtcNow,
												CancellationToken.None).ConfigureAwait(true);
										}
										catch (Exception er)
										{
											// A failed dose profile read is only logged, so
											// navigation still goes on to the success page.
											log.Warn(m => m("An error occurred reading dose profile on {0}.", ViewModel?.ReturnViewModel?.Sensor.FullName), er);
										}
									}
								}
							}

							Navigate(() => new ReturnSuccessPage());
						}
						else
						{
							log.Error(m => m("Failed to return {0}. {1}", ViewModel?.ReturnViewModel?.Sensor?.FullName, r?.Message));

							Navigate(() => new ReturnFailurePage(r?.Message));
						}
					}
				}
			}
			catch (Exception er)
			{
				log.Error("An error occurred when returning the EPD.", er);
				// Any exception from submission or the activity lookup ends on the failure page,
				// which is given the exception itself.
				Navigate(() => new ReturnFailurePage(er));
			}
		}
	}
}
