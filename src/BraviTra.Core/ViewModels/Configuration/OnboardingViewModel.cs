/*
 * Wraps an onboarding URL and an application name string for display in a web view.
 * LoadOnboardingContent turns the initial URL into a UrlWebViewSource. IsBusy combines two flags,
 * and the SendPropertyChanged override announces IsBusy whenever either flag changes. InitialUrl
 * and ApplicationNameAndVersion are fixed by the constructor because their setters are private.
 */
using Sylenix.CS;
using Sylenix.CS.Models;
using BraviTra.Core.Net;
using System;
using Xamarin.Forms;

namespace BraviTra.Core.ViewModels.Configuration
{
    public class OnboardingViewModel
        : NotifyPropertyChanged, IDisposable
    {
        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<OnboardingViewModel>();

        public OnboardingViewModel(String onboardingUrl, String applicationNameAndVersion)
        {
            InitialUrl = onboardingUrl;
            ApplicationNameAndVersion = applicationNameAndVersion;
        }

        public void Dispose()
        {
            
        }

        private bool isLoading;

        public bool IsLoading
        {
            get => isLoading;
            set => SetProperty(ref isLoading, value);
        }

        private bool isNavigating;

        public bool IsNavigating
        {
            get => isNavigating;
            set => SetProperty(ref isNavigating, value);
        }

        public bool IsBusy => IsLoading || isNavigating;

        private String initialUrl;

        public String InitialUrl
        {
            get => initialUrl;
            private set => SetProperty(ref initialUrl, value);
        }

        private String applicationNameAndVersion;

        public String ApplicationNameAndVersion
        {
            get => applicationNameAndVersion;
            private set => SetProperty(ref applicationNameAndVersion, value);
        }

        private WebViewSource webViewSource;

        public WebViewSource WebViewSource
        {
            get => webViewSource;
            set => SetProperty(ref webViewSource, value);
        }

        /// <summary>
        /// IsLoading covers only the assignment of the source. IsNavigating is set to true and left
        /// true, so IsBusy stays true after this returns until other code clears IsNavigating.
        /// </summary>
        public void LoadOnboardingContent()
        {
            try
            {
                IsLoading = true;
                IsNavigating = true;
                WebViewSource = new UrlWebViewSource
                {
                    Url = InitialUrl
                };
            }
            finally
            {
                // The finally clears IsLoading even if building or assigning the source throws.
                IsLoading = false;
            }
        }

        /// <summary>
        /// The recursive call announces IsBusy before the flag's own change; for example, setting
        /// IsLoading raises IsBusy and then IsLoading.
        /// </summary>
        protected override void SendPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (nameof(IsLoading).Equals(propertyName) ||
                nameof(IsNavigating).Equals(propertyName))
            {
                SendPropertyChanged(nameof(IsBusy));
            }
            base.SendPropertyChanged(propertyName);
        }
    }
}
