/*
 * Hosts a manual issue or return wizard inside ContentView and removes it when the user goes idle.
 * Tapping the issue or return button builds a manual IssueReturnWizardViewModel, wraps it in an
 * IssueReturnWizardFrame that opens on the user-entry step, and shows the frame in ContentView. A
 * one-second timer counts idleTimeSpan down only while a wizard is shown, and user activity events
 * reset it. In the last COUNTDOWN_SECONDS, IsUserIdle is raised along with the seconds left, and
 * at zero the wizard is removed.
 */
using Microsoft.Extensions.Logging;
using BraviTra.Controls.WizardPages;
using BraviTra.Core;
using BraviTra.Core.Ports;
using BraviTra.Core.Services;
using BraviTra.Core.Services.EpdCaching;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Core.ViewModels.Server.Responses;
using BraviTra.Helpers;
using BraviTra.Pages.DetailPages.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManualIssueReturnPage : DetailPage
	{
		/// <summary>
		/// Seconds of inactivity allowed while a wizard is open before it is removed.
		/// </summary>
		const int IDLE_SECONDS = 60;
		/// <summary>
		/// The final part of IDLE_SECONDS during which the idle warning is shown.
		/// </summary>
		const int COUNTDOWN_SECONDS = 30;
		TimeSpan idleTimeSpan;
		UserActivityService userActivityService;

		static ILogger log { get => Sylenix.Logging.LogHelper.GetLogger<ManualIssueReturnPage>(); }

		public ManualIssueReturnPage ()
		{
			InitializeComponent();
			userActivityService = ServiceProviderServiceExtensions.GetService<UserActivityService>(ServiceLocator.ServiceProvider);
			// Any reported user activity restarts the idle countdown.
			userActivityService.UserActivity += (sender, e) => ResetIdleTimer();

			// Returning true from TimerTick keeps this timer firing every second.
			Device.StartTimer(TimeSpan.FromSeconds(1), TimerTick);

			idleTimeSpan = TimeSpan.FromSeconds(IDLE_SECONDS);
		}

		public UserActivityService UserActivityService { get; }
		public MasterPageViewModel ViewModel => BindingContext as MasterPageViewModel;

		public int IdleTimeRemaining
		{
			get => (int)GetValue(IdleTimeRemainingProperty);
			set => SetValue(IdleTimeRemainingProperty, value);
		}

		public bool IsUserIdle
		{
			get => (bool)GetValue(IsUserIdleProperty);
			set => SetValue(IsUserIdleProperty, value);
		}

		protected override bool IsScreenKeepAliveEnabled => true;

		public override bool IsStartupPage => true;

		public static bool IsIssueReturnSupported => true;

		/// <summary>
		/// A wizard counts as open whenever ContentView holds a frame.
		/// </summary>
		public bool IsWizardActive => ContentView.Content != null;

		public void ResetIdleTimer()
		{
			idleTimeSpan = TimeSpan.FromSeconds(IDLE_SECONDS);

			if (IsUserIdle)
				IsUserIdle = false;
		}

		bool TimerTick()
		{
			if(IsWizardActive)
			{
				// Example: starting from 60, after 30 ticks the span is 30, so the warning shows
				// 30 and counts down to 1; on the next tick it reaches 0 and the wizard is
				// removed.
				idleTimeSpan = idleTimeSpan.Add(TimeSpan.FromSeconds(-1));

				if (idleTimeSpan.TotalSeconds <= COUNTDOWN_SECONDS && idleTimeSpan.TotalSeconds > 0)
				{
					IsUserIdle = true;
					IdleTimeRemaining = (int)idleTimeSpan.TotalSeconds;
				}
				else if (idleTimeSpan.TotalSeconds <= 0)
				{
					Abort();
					// Clears the warning so it does not stay visible after the wizard closes.
					IsUserIdle = false;
				}
			}

			return true;
		}

		void Abort()
		{
			// Clearing the content makes IsWizardActive false, so TimerTick stops counting down.
			DeviceHelper.TryInvokeOnMainThread(() => ContentView.Content = null);
		}

		private void ReturnBtn_OnTapped(object sender, EventArgs e)
		{
			// Return flow: IsIssued is true, the user-entry step confirms the user, and the sensor
			// starts out null.
			var wizard = new IssueReturnWizardViewModel(ViewModel.Client, null, new EmptyEpdCacheService())
			{
				IsManual = true,
				Info = new IssueReturnInfo { IsIssued = true },
				ReturnViewModel = new ReturnViewModel { Sensor = null }
			};
			
			var pnl = new IssueReturnWizardFrame(wizard) { BindingContext = wizard };
			pnl.Navigate(new EnterUserPage(EnterUserPageMode.ConfirmUserOnReturn), false);
			// Showing the frame makes IsWizardActive true, so the countdown runs from the next
			// tick.
			ContentView.Content = pnl;
		}

		private void IssueBtn_OnTapped(object sender, EventArgs e)
		{
			// Issue flow: IsIssued is false, the user-entry step assigns a user, and the asset
			// starts out null.
			var wizard = new IssueReturnWizardViewModel(ViewModel.Client, null, new EmptyEpdCacheService())
			{
				IsManual = true,
				Info = new IssueReturnInfo { IsIssued = false },
				IssueViewModel = new IssueViewModel { Asset = null }
			};
			
			var pnl = new IssueReturnWizardFrame(wizard) { BindingContext = wizard };
			pnl.Navigate(new EnterUserPage(EnterUserPageMode.AssignUserOnIssue), false);
			ContentView.Content = pnl;
		}

		private void AbortButton_Tapped(object sender, EventArgs e)
		{
			Abort();
		}
	}
}
