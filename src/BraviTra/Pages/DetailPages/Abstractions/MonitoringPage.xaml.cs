/*
 * Base page for monitoring views that keeps the screen awake and ties display brightness to
 * whether the page view model's grid is empty. On appearing it subscribes to the view model's
 * PropertyChanged and runs the handler once at once, and on disappearing it unsubscribes, so
 * brightness follows the grid only while the page is shown. An empty grid starts user-idle
 * monitoring, and a non-empty one stops it and forces high brightness. Tapping a team row opens
 * its popup, and the session buttons drive the proximity session when the page view model is a
 * ProximityViewModel.
 */
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Insterfaces;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Effects;
using BraviTra.Pages.Popups;
using BraviTra.Resources;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Core;
using BraviTra.Core.Net;

namespace BraviTra.Pages.DetailPages.Abstractions
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class MonitoringPage : DetailPage
    {
        /// <summary>
        /// Expression-bodied, so the logger is fetched from LogHelper on every access rather than
        /// stored once.
        /// </summary>
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<MonitoringPage>(); 

        private readonly Core.Services.DisplayBrightnessService brightnessService;

        protected MonitoringPage()
        {
            InitializeComponent();
            // GetService returns null when the service is not registered, so brightnessService may
            // be null; every call on it uses ?. and then simply does nothing.
            brightnessService = ServiceProviderServiceExtensions.GetService<Core.Services.DisplayBrightnessService>(Core.ServiceLocator.ServiceProvider);
        }

        /// <summary>
        /// Null whenever BindingContext is not a MasterPageViewModel.
        /// </summary>
        public MasterPageViewModel ViewModel => BindingContext as MasterPageViewModel;

        public IMonitoringPageViewModel PageViewModel
        {
            get { return (IMonitoringPageViewModel)GetValue(PageViewModelProperty); }
            set { SetValue(PageViewModelProperty, value); }
        }

        public static readonly BindableProperty PageViewModelProperty =
            BindableProperty.Create(nameof(PageViewModel), typeof(IMonitoringPageViewModel), typeof(MonitoringPage), null, BindingMode.OneWay);

        public string EmptyMessage
        {
            get { return (string)GetValue(EmptyMessageProperty); }
            set { SetValue(EmptyMessageProperty, value); }
        }

        public static readonly BindableProperty EmptyMessageProperty =
            BindableProperty.Create(nameof(EmptyMessage), typeof(string), typeof(MonitoringPage), null, BindingMode.OneWay);



        protected override bool IsScreenKeepAliveEnabled => true;

        protected override bool IsScreenDimOnIdleEnabled => false;

        public override bool IsStartupPage => true;


        public override void OnAppearing(MasterPage master)
        {
            base.OnAppearing(master);
            // PageViewModel must be set before the page appears, or this line throws.
            PageViewModel.PropertyChanged += PageViewModel_PropertyChanged;
            // A null event argument is the handler's signal to re-check the grid regardless of
            // which property changed, syncing brightness with the current state.
            PageViewModel_PropertyChanged(this, null);
        }


        public override void OnDisappearing(MasterPage master)
        {
            base.OnDisappearing(master);
            // Unsubscribing stops a hidden page from changing brightness and avoids a second
            // handler being added on the next appearance.
            PageViewModel.PropertyChanged -= PageViewModel_PropertyChanged;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var row = (TeamRow)sender;
            log.Debug(m => m("{0} has been tapped.", ((Asset)row.ViewModel.Sensor)?.FullName));
            TeamRowPopup.Show(Master?.ViewModel, row.ViewModel);
        }

        private void PageViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsGridEmpty changes, or to the forced refresh from OnAppearing.
            if (e is null || e.PropertyName == nameof(PageViewModel.IsGridEmpty))
            {
                if (AppState.Instance.IsBrightnessControlSupported)
                {
                    if (PageViewModel.IsGridEmpty)
                    {
                        brightnessService?.StartMonitoringUserIdle();
                    }
                    else
                    {
                        // With rows showing, idle monitoring is turned off and brightness is
                        // raised to high.
                        brightnessService?.StopMonitoringUserIdle();
                        brightnessService?.SetBrightnessHigh();
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions are caught here because an async void handler passes them to no caller. Any
        /// page view model other than ProximityViewModel makes this a no-op. After
        /// ConfigureAwait(false), the code that follows may run off the UI thread.
        /// </summary>
        public async void StartSessionButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (PageViewModel is ProximityViewModel viewModel)
                {
                    await viewModel.ProximitySession.StartSession().ConfigureAwait(false);
                }
            }
            catch (System.Exception ex)
            {                
                log.Error(m=>m("An error occurred when trying to start a session."), ex);
            }
        }

        /// <summary>
        /// Same pattern as starting, but resets the proximity session instead.
        /// </summary>
        public async void ResetSessionButton_Tapped(object sender, EventArgs e)
        {
            try
            {    
                if (PageViewModel is ProximityViewModel viewModel)
                {
                    await viewModel.ProximitySession.ResetSession().ConfigureAwait(false);
                }
            }
            catch (System.Exception ex)
            {               
                log.Error(m=>m("An error occurred when trying to reset a session."), ex);
            }
        }

        /// <summary>
        /// Same pattern again, stopping the proximity session.
        /// </summary>
        public async void StopSessionButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (PageViewModel is ProximityViewModel viewModel)
                {
                    await viewModel.ProximitySession.StopSession().ConfigureAwait(false);
                }
            }
            catch (System.Exception ex)
            {
                log.Error(m => m("An error occurred when trying to stop a session."), ex);
            }
        }
    }
}
