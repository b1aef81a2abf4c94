/*
 * Shows onboarding content from one URL in a web view, with back and done buttons, and blocks
 * navigation to any other address. The view model is built in the constructor and rebuilt in
 * OnAppearing after OnDisappearing has disposed it, so each appearance starts fresh and reloads
 * the content. Failed loads reported by the custom web view are turned into a localized message,
 * shown in the error label, and retried after a fixed delay. What happens after onboarding is left
 * to the callback passed in, and its failures are shown as exception messages.
 */
using Sylenix;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Core.ViewModels.Configuration;
using BraviTra.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OnboardingPage : ContentPage
	{
		/// <summary>
		/// Supplied by the caller and awaited by the done button; the page does not navigate on its
		/// own after it completes.
		/// </summary>
		private readonly Func<Task> onDoneOrSkip;
		private readonly string onboardingUrl;
		private readonly string applicationNameAndVersion;
		/// <summary>
		/// Tells the next OnAppearing that it must build a new view model and token source before
		/// loading again.
		/// </summary>
		private bool viewModelDisposed;
		private CancellationTokenSource retryCancellationTokenSource;
		private static readonly TimeSpan RETRY_INTERVAL = TimeSpan.FromSeconds(5);

		/// <summary>
		/// Fetched on each access rather than stored in a field.
		/// </summary>
		private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<OnboardingPage>();

		public OnboardingPage(string onboardingUrl, string applicationNameAndVersion, Func<Task> onDoneOrSkip)
		{
			this.onDoneOrSkip = onDoneOrSkip;
			this.onboardingUrl = onboardingUrl;
			this.applicationNameAndVersion = applicationNameAndVersion;
			this.retryCancellationTokenSource = new CancellationTokenSource();
			InitializeComponent();
			BindingContext = new OnboardingViewModel(onboardingUrl, applicationNameAndVersion);
		}

		/// <summary>
		/// Members below dereference this directly, so BindingContext must stay an
		/// OnboardingViewModel.
		/// </summary>
		public OnboardingViewModel ViewModel => BindingContext as OnboardingViewModel;

		protected override void OnAppearing()
		{
			if (viewModelDisposed)
			{
				BindingContext = new OnboardingViewModel(onboardingUrl, applicationNameAndVersion);
				retryCancellationTokenSource = new CancellationTokenSource();
				viewModelDisposed = false;
			}
			ViewModel.LoadOnboardingContent();
			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			ErrorMessage.Text = null;
			ViewModel.Dispose();
			viewModelDisposed = true;
			// Null-conditional because the retry method's finally block clears the field;
			// cancelling stops a pending retry delay so no reload starts after the page has gone.
			retryCancellationTokenSource?.Cancel();
			retryCancellationTokenSource?.Dispose();
			base.OnDisappearing();
		}

		private void PreviousButton_Click(object sender, EventArgs e)
		{
			// Marks the view as loading while the back navigation runs.
			ViewModel.IsLoading = true;
			Navigation.GoBack();
		}

		private async void DoneButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Stays true when the callback succeeds and is reset only in the failure path.
				ViewModel.IsLoading = true;
				await onDoneOrSkip.Invoke().ConfigureAwait(true);
			}
			catch (Exception exception)
			{
				log.Error(m => m("An error occurred when attempting to acknowledge onboarding content."), exception);
				ViewModel.IsLoading = false;
				// Each exception that GetInnerExceptionTree returns adds one line to the label.
				IEnumerable<string> messages = exception.GetInnerExceptionTree().Select(m => m.Message);
				ErrorMessage.Text = string.Join(Environment.NewLine, messages);
			}
		}

		private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
		{
			// Trailing slashes and case are ignored, so an initial URL ending in "/start/" matches
			// a request ending in "/START"; any other URL is cancelled unless the view model
			// reports a navigation in progress.
			if (!ViewModel.IsNavigating && !e.Url.TrimEnd('/').Equals(ViewModel.InitialUrl.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
			{
				log.Warn(m => m("WebView attempted to navigate to a different URL: {0}. Only the initial URL is allowed.", e.Url));
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Async void, so every exception must be caught here or it would escape to the
		/// synchronization context.
		/// </summary>
		private async void OnFailedNavigation(string errorMessage)
		{
			try
			{
				using (var cts = new CancellationTokenSource())
				{
					retryCancellationTokenSource = cts;
					ErrorMessage.Text = errorMessage;
					log.Debug(m => m("Onboarding page failed to load. Retrying in {0} seconds.", RETRY_INTERVAL.TotalSeconds));
					retryCancellationTokenSource = new CancellationTokenSource();
					// ConfigureAwait(true) resumes on the UI context after the delay, where the
					// label and view model are touched.
					await Task.Delay(RETRY_INTERVAL, retryCancellationTokenSource.Token).ConfigureAwait(true);
					// The code resumes on the UI context; the label is updated on the main
					// thread.
					Device.BeginInvokeOnMainThread(() =>
					{
						ErrorMessage.Text = null;
					});
					// A failed reload raises another completion event, so retries repeat every
					// five seconds until a load succeeds or the page disappears.
					ViewModel.LoadOnboardingContent();
				}
			}
			catch (Exception exception)
			{
				log.Error(m => m("An error occurred while retrying the onboarding page."), exception);
				Device.BeginInvokeOnMainThread(() =>
				{
					ErrorMessage.Text = LocalizedText.OnboardingPage_RetryError;
				});
			}
			finally
			{
				// Cleared so OnDisappearing's null-conditional calls skip a finished retry.
				retryCancellationTokenSource = null;
			}
		}

		private void CustomWebView_DetailedNavigationCompleted(object sender, CustomWebViewNavigationEventArgs e)
		{
			// Reset first so that later navigation requests are filtered again by
			// WebView_Navigating.
			ViewModel.IsNavigating = false;
			// Cancelled navigations are neither reported nor retried.
			if (!e.IsSuccess && e.ErrorStatus != Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.OperationCanceled)
			{
				string message = string.Empty;
				switch (e.ErrorStatus)
				{
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.CertificateCommonNameIsIncorrect:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.CertificateExpired:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ClientCertificateContainsErrors:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.CertificateRevoked:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.CertificateIsInvalid:
						message = LocalizedText.Onboarding_Error_InvalidCertificate;
						break;

					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ServerUnreachable:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ErrorHttpInvalidServerResponse:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.HostNameNotResolved:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.RedirectFailed:
						message = LocalizedText.Onboarding_Error_InvalidServerResponse;
						break;

					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.Timeout:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ConnectionAborted:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ConnectionReset:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.Disconnected:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.CannotConnect:
						message = LocalizedText.Onboarding_Error_BadConnection;
						break;

					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ValidAuthenticationCredentialsRequired:
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.ValidProxyAuthenticationRequired:
						message = LocalizedText.Onboarding_Error_InvalidAuthentication;
						break;

					// Unknown and unlisted statuses fall through to a message that includes the
					// enum name.
					case Microsoft.Web.WebView2.Core.CoreWebView2WebErrorStatus.Unknown:
					default:
						message = string.Format(LocalizedText.Onboarding_Error_Unknown, e.ErrorStatus.ToString());
						break;
				}

				// Zero means no HTTP status was reported; a status such as 503 adds a second line
				// built from that number.
				if (e.HttpStatusCode != 0)
				{
					message = $"{message}{Environment.NewLine}{string.Format(LocalizedText.Onboarding_Error_HttpStatusCode, e.HttpStatusCode)}";
				}

				OnFailedNavigation(message);
			}
		}
	}
}
