/*
 * A status bar view whose tap handlers mostly delegate to the enclosing MasterPage: one opens its
 * menu, another forwards the start-session tap. The screenshot handler captures through
 * MediaService, flashes the page, and shows an alert on failure. Icons get a contrasting highlight
 * while touched.
 */
using System;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Services;
using BraviTra.Core.ViewModels;
using BraviTra.Effects;
using BraviTra.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusBar : ContentView {
        #region Fields

        /// <summary>
        /// The expression-bodied property asks LogHelper for a logger on each access instead of
        /// caching one in a field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<StatusBar>();

        #endregion

        #region Constructor

        public StatusBar() {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when the BindingContext is unset or is not a MasterPageViewModel.
        /// </summary>
        public MasterPageViewModel ViewModel => BindingContext as MasterPageViewModel;

        #endregion

        #region Event Handlers

        private void Menu_Tapped(object sender, EventArgs args) {
            // If the bar is not hosted inside a MasterPage, the tap does nothing.
            MasterPage masterPage = this.FindParentOfType<MasterPage>();
            if (masterPage != null)
                masterPage.IsMenuOpen = true;
        }

        private void StartSessionButton_Tapped(object sender, EventArgs args) {
            MasterPage masterPage = this.FindParentOfType<MasterPage>();
            if (masterPage != null)
                masterPage.StartSessionButton_Tapped(sender, args);
        }

        private async void TakeScreenshotButton_Tapped(object sender, EventArgs args) {
            try {
                StatusBarIcon button = (StatusBarIcon) sender;
                Page page = this.FindParentOfType<Page>();
                // IsGood doubles as a busy flag, so a tap during a capture is ignored.
                if (button.IsGood) {
                    try {
                        // Prevent from taking multiple screenshots at the same time
                        button.IsGood = false;

                        // Capture and save screenshot to device
                        MediaService mediaService = ServiceProviderServiceExtensions.GetService<MediaService>(Core.ServiceLocator.ServiceProvider);
                        // ConfigureAwait(true) keeps the continuations on the UI context, which
                        // the page fades and the IsGood reset need.
                        await mediaService.CaptureAndSaveScreenshot().ConfigureAwait(true);

                        // Flash
                        await page.FadeTo(0, 20).ConfigureAwait(true);
                        // The flash takes 200 ms in total: 20 ms fading to transparent, then 180
                        // ms back to opaque.
                        await page.FadeTo(1, 180).ConfigureAwait(true);
                    } catch (Exception e) {
                        await page.DisplayAlert(BraviTra.Resources.LocalizedText.Screenshot_Error_Dialog_Title,
                            BraviTra.Resources.LocalizedText.Screenshot_Error_Dialog_Message,
                            BraviTra.Resources.LocalizedText.OkButtonContent, e).ConfigureAwait(false);
                        // The rethrow, after the finally block re-enables the button, lets the
                        // outer catch log the error.
                        throw;
                    } finally {
                        button.IsGood = true;
                    }
                }
            } catch (Exception e) {
                // This also catches a failed cast when the sender is not a StatusBarIcon, so no
                // exception leaves the async void handler.
                log.Error(m => m("An error occurred when taking a screenshot."), e);
            }
        }

        private void StatusBarIcon_OnTouch(object sender, TouchActionEventArgs e) {
            VisualElement target = (VisualElement) sender;
            switch (e.Type) {
                case TouchActionType.Entered:
                    // A bar at luminosity 0.8 gets a highlight darkened by .25, while one at 0.3
                    // gets a lightened one, keeping contrast either way.
                    target.BackgroundColor = BackgroundColor.Luminosity > 0.5 ? BackgroundColor.DecreaseLuminosity(.25) : BackgroundColor.IncreaseLuminosity(.25);
                    break;
                case TouchActionType.Exited:
                    // Other touch types leave the background unchanged.
                    target.BackgroundColor = Color.Transparent;
                    break;
            }
        }
        #endregion
    }
}
