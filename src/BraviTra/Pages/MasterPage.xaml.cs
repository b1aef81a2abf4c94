/*
 * Hosts one detail page at a time inside a container, with a slide-in menu and a dimming overlay
 * over it. Navigation by type goes through a per-type page cache and then NavigateTo(DetailPage),
 * which runs on the main thread, closes the menu, may put a PIN entry page in front of the
 * requested page, sets Detail and raises Navigated. OnDetailChanged swaps the container content
 * with a fade and calls the old and new pages' disappearing and appearing hooks. On load a startup
 * page is chosen and issue-return session changes are watched. When a session starts on certain
 * pages, the view switches to the electronic issue-return page and later goes back once the EPD is
 * removed.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Controls.WizardPages;
using BraviTra.Core;
using BraviTra.Core.Services;
using BraviTra.Core.ViewModels;
using BraviTra.Helpers;
using BraviTra.Pages.DetailPages;
using BraviTra.Pages.DetailPages.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages
{
	/// <summary>
	/// A wrapper for the <see cref="DetailPage"/>.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterPage : ContentPage
	{
		private static ILogger log => LogHelper.GetLogger<MasterPage>();
		/// <summary>
		/// Keyed by page type, so each type gets one instance that is reused, with its state, on
		/// every later navigation to that type.
		/// </summary>
		private readonly ThreadSafeDictionary<Type, DetailPage> detailPagesCache;
		private readonly DisplayBrightnessService brightnessService;

		public MasterPage()
		{
			this.InitializeComponent();

			this.detailPagesCache = new ThreadSafeDictionary<Type, DetailPage>();

			// Resolved once here; GetService returns null for an unregistered service, which is
			// why its use below is null-conditional.
			this.brightnessService = ServiceProviderServiceExtensions.GetService<DisplayBrightnessService>(ServiceLocator.ServiceProvider);

			this.On<iOS>().SetPrefersStatusBarHidden(StatusBarHiddenMode.True);
		}

		public MasterPageViewModel ViewModel => this.BindingContext as MasterPageViewModel;

		public DetailPage Detail
		{
			get { return (DetailPage)this.GetValue(MasterPage.DetailViewProperty); }
			set { this.SetValue(MasterPage.DetailViewProperty, value); }
		}

		/// <summary>
		/// The `as` casts turn any value that is not a DetailPage into null before it reaches the
		/// instance handler.
		/// </summary>
		private static void OnDetailChanged(BindableObject bindable, object oldValue, object newValue)
			=> ((MasterPage)bindable).OnDetailChanged(oldValue as DetailPage, newValue as DetailPage);

		public bool IsMenuOpen
		{
			get { return (bool)this.GetValue(MasterPage.IsMenuOpenProperty); }
			set { this.SetValue(MasterPage.IsMenuOpenProperty, value); }
		}

		private static void OnIsMenuOpenChanged(BindableObject bindable, object oldValue, object newValue)
			=> ((MasterPage)bindable).OnIsMenuOpenChanged((bool)oldValue, (bool)newValue);

		public event EventHandler Navigated;

		#region Event Handlers

		/// <summary>
		/// Duration in milliseconds, shared by the menu slide, the overlay fade and the detail
		/// fade-in.
		/// </summary>
		private const uint MENU_ANIMATION_LENGTH = 250;

		private void MasterPage_OnLoaded(object sender, EventArgs e)
		{
			// Picks a page only when nothing is shown yet, so a later load keeps the current page.
			if (this.Detail == null)
			{
				// Navigate to a default page.
				var type = !string.IsNullOrEmpty(AppState.Instance.StartupPage) ? Type.GetType(AppState.Instance.StartupPage) : null;
				if (type == null)
				{
					// Navigate to a default page according to form factor.
					type = Device.RuntimePlatform == "WPF" ? typeof(ElectronicIssueReturnPage) : typeof(TeamPage);
				}

				// Also applies to a remembered startup page, so an unsupported electronic page is
				// never opened at launch.
				if (ElectronicIssueReturnPage.IsIssueReturnSupported == false)
				{
					// Set the startup page to manual issue return if needed.
					if (type == typeof(ElectronicIssueReturnPage) || type == typeof(TeamPage))
					{
						type = typeof(ManualIssueReturnPage);
					}
				}

				this.NavigateTo(type);
			}

			// invokeOnAttach runs the handler at once, so a session that is already active at load
			// is handled too.
			this.ViewModel.IssueReturnViewModel.AttachPropertyChanged<IssueReturnViewModel>(
				vm => vm.Session, this.OnIssueReturnSessionChanged, invokeOnAttach: true);
		}

		private void MasterPage_OnUnloaded(object sender, EventArgs e)
		{
			this.ViewModel.IssueReturnViewModel.DetachPropertyChanged<IssueReturnViewModel>(
				vm => vm.Session, this.OnIssueReturnSessionChanged, invokeOnDetach: true);
		}

		private void ElectronicIssueReturnButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(ElectronicIssueReturnPage));
		}

		private void ManualIssueReturnButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(ManualIssueReturnPage));
		}

		private void TeamButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(TeamPage));
		}

		private void ProximityButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(ProximityPage));
		}

		internal void StartSessionButton_Tapped(object sender, EventArgs e)
		{
			// These session buttons act only while ProximityPage is shown; on any other page the
			// tap is ignored and the menu stays open.
			if (this.Detail is ProximityPage proximityPage)
			{
				proximityPage.StartSessionButton_Tapped(sender, e);
				this.IsMenuOpen = false;
			}
		}

		private void StopSessionButton_Tapped(object sender, EventArgs e)
		{
			if (this.Detail is ProximityPage proximityPage)
			{
				proximityPage.StopSessionButton_Tapped(sender, e);
				this.IsMenuOpen = false;
			}
		}

		private void ResetSessionButton_Tapped(object sender, EventArgs e)
		{
			if (this.Detail is ProximityPage proximityPage)
			{
				proximityPage.ResetSessionButton_Tapped(sender, e);
				this.IsMenuOpen = false;
			}
		}

		private void ExportButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(ExportPage));
		}

		private void SettingsButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(SettingsPage));
		}

		private void AdminButton_Tapped(object sender, EventArgs e)
		{
			this.NavigateTo(typeof(AdminPage));
		}

		/// <summary>
		/// Navigates to the detail page of the given type.
		/// </summary>
		/// <param name="detailPageType">The type of the <see cref="DetailPage"/> instance.</param>
		public void NavigateTo(Type detailPageType)
			=> DeviceHelper.TryInvokeOnMainThread(() =>
			{
				// Activator needs a public parameterless constructor; a type that is not a
				// DetailPage gives null here, which the overload below rejects.
				var detailPage = this.detailPagesCache.GetOrAdd(detailPageType, (k) => Activator.CreateInstance(detailPageType) as DetailPage);
				this.NavigateTo(detailPage);
			});

		/// <summary>
		/// When enabled, navigation to the specified page requires PIN entry.
		/// </summary>
		/// <param name="detailPage">The page to navigate to after PIN entry.</param>
		/// <param name="bypassPinProtection">True if PIN protection should be bypassed. (e.g. when it has been verified.) </param>
		public void NavigateTo(DetailPage detailPage, bool bypassPinProtection = false)
		{
			// Checked before the main-thread dispatch, so the caller gets the exception directly.
			if (detailPage == null)
			{
				throw new ArgumentNullException(nameof(detailPage), $"{this.GetType().Name} cannot navigate to a null page.");
			}

			DeviceHelper.TryInvokeOnMainThread(() =>
			{
				// The menu closes even when the requested page is already shown.
				this.IsMenuOpen = false;

				// Navigating to the current page does nothing more, so Navigated is not raised.
				if (this.Detail != detailPage)
				{
					var currentPage = this.Detail;
					var navigateTo = detailPage;
					// A PIN is asked for only when moving from an unprotected page to a protected
					// one, a supervisor PIN is set and the caller has not bypassed it;
					// protected-to-protected moves skip the prompt.
					if (detailPage.IsPinProtected &&
					    !currentPage.IsPinProtected && // Ensure only PIN protected when going from non-PIN protected to PIN protected.
					    !string.IsNullOrEmpty(Settings.Instance.SupervisorPin) && // Ensure only PIN protected with PIN is set.
					    bypassPinProtection == false) // Ensure the PIN isn't bypassed manually.
					{
						Action onCancel = () =>
						{
							// Cancelling returns to the page that was shown before this
							// navigation.
							this.NavigateTo(currentPage);
						};

						// Open the PIN screen.
						navigateTo = new PinEntryPage(onOk: () => // On PIN entered correctly,
						{
							// The bypass stops a second prompt, because the current page will then
							// be the PIN entry page.
							this.NavigateTo(detailPage, bypassPinProtection: true); // Re-navigate to the same page with PIN protection bypassed.
						}, onCancel: onCancel)
						{
							IsEnteringCredentialsAllowed = true
						};
					}

					log.Debug(m => m("Navigating to {0}...", detailPage.GetType().Name));

					// Detail may be the PIN entry page, while the log lines name the requested
					// page.
					this.Detail = navigateTo;

					// Notify navigated event.
					this.Navigated?.Invoke(this, EventArgs.Empty);

					log.Debug(m => m("Navigated to {0}.", detailPage.GetType().Name));
				}
			});
		}

		#endregion

		#region Menu methods

		private void HideMenuButton_Tapped(object sender, EventArgs e)
		{
			this.IsMenuOpen = false;
		}

		private async void OnDetailChanged(DetailPage oldValue, DetailPage newValue)
		{
			try
			{
				// Stops a fade still running from a quick earlier navigation before starting a new
				// one.
				this.Container.CancelAnimations();

				if (oldValue != null)
				{
					// The container goes transparent before the swap, so the new page fades in
					// from zero opacity.
					this.Container.Opacity = .0;

					oldValue.OnDisappearing(master: this);
				}

				this.Container.Content = newValue;

				if (newValue != null)
				{
					newValue.OnAppearing(master: this);

					await this.Container.FadeTo(1, MENU_ANIMATION_LENGTH);
				}

				// Only pages flagged as startup pages are remembered, by full name, for the next
				// load.
				if (newValue.IsStartupPage)
				{
					AppState.Instance.StartupPage = newValue.GetType().FullName;
				}
			}
			catch (Exception ex)
			{
				log.Error(m => m("An error occurred when navigating to a detail page. (oldValue: {0}, newValue: {1})", oldValue?.GetType().Name, newValue?.GetType().Name), ex);
			}
		}

		private async void OnIsMenuOpenChanged(bool oldValue, bool newValue)
		{
			try
			{
				this.Menu.CancelAnimations();

				if (newValue)
				{
					// Made visible before animating, so the opening slide and dimming can be seen.
					this.Menu.IsVisible = this.PageInput.IsVisible = true;
				}

				// Opening slides the menu from minus its width to 0 and dims the overlay to 0.36;
				// closing reverses both.
				await Task.WhenAll(
					this.Menu.TranslateTo(newValue ? .0 : -this.Menu.Width, .0, MENU_ANIMATION_LENGTH, Easing.CubicOut),
					this.PageInput.FadeTo(newValue ? .36 : .0, MENU_ANIMATION_LENGTH)
				);

				// Re-checks IsMenuOpen because the menu may have been reopened during the close
				// animation, and hiding it then would hide an open menu.
				if (newValue == false && this.IsMenuOpen == false)
				{
					this.PageInput.IsVisible = this.Menu.IsVisible = false;
				}
			}
			catch (Exception ex)
			{
				log.Error(m => m("An error occurred when handling the IsMenuOpen changed event. (oldValue: {0}, newValue: {1})", oldValue, newValue), ex);
			}
		}

		#endregion

		private async void OnIssueReturnSessionChanged(IssueReturnViewModel model, System.ComponentModel.PropertyChangedEventArgs args)
		{
			try
			{
				var session = model.Session;

				// A null session starts nothing; going back is handled by the wait further down.
				if (session != null)
				{
					var originalPage = this.Detail;

					var targetPageType = typeof(ElectronicIssueReturnPage);

					if (AppState.Instance.IsBrightnessControlSupported)
					{
						this.brightnessService?.OnUserActivity();
					}

					// The automatic switch happens only from these three pages; any other page is
					// left as it is.
					if (originalPage is TeamPage || originalPage is ProximityPage || originalPage is ManualIssueReturnPage)
					{
						this.NavigateTo(targetPageType);

						// Continuations run asynchronously, so the code after the await does not
						// resume inside the EpdRemoved or Navigated event call.
						var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

						void onEpdRemoved(object s, EventArgs e)
						{
							taskCompletionSource.TrySetResult(true);
						}

						void onNavigated(object s, EventArgs e)
						{
							// Navigation to the target page itself does not settle the task;
							// moving to any other page gives false, and no return follows.
							if (this.Detail.GetType() != targetPageType)
							{
								taskCompletionSource.TrySetResult(false);
							}
						}

						try
						{
							session.EpdRemoved += onEpdRemoved;
							this.Navigated += onNavigated;

							// True means the EPD was removed, and only then does the view go back
							// to the original page.
							if (await taskCompletionSource.Task.ConfigureAwait(true))
							{
								try
								{
									// Wait for the session to timeout.
									if (this.Detail is ElectronicIssueReturnPage page && page.Wizard?.WizardFrame?.CurrentPage is HoldablePage holdable)
									{
										await holdable.WaitUntilTimedOut(page.Wizard.WizardFrame.CancellationToken).ConfigureAwait(true);
									}

									// Navigates by type, so the cached original instance is shown
									// again.
									this.NavigateTo(originalPage.GetType());
								}
								catch (TaskCanceledException)
								{
									// Nothing to do here.
								}
							}
						}
						finally
						{
							// Unsubscribed in finally, so the handlers do not pile up across
							// sessions or after an exception.
							session.EpdRemoved -= onEpdRemoved;
							this.Navigated -= onNavigated;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The method is async void, so exceptions are caught and logged here rather than
				// left to escape.
				log.Error("An error occurred when auto-navigating on EPD insert or removal.", ex);
			}
		}
	}
}
