/*
 * Bridges a CustomWebView element to a WPF WebView2 control. The native control is created once,
 * its CoreWebView2 is initialized asynchronously, and it then navigates to a URL or an HTML string
 * taken from the element's Source. LoadSource runs when an element is attached and on every Source
 * change, and it wires three browser-core events back to the element. Navigating handlers can
 * cancel a navigation, and navigated handlers plus the element's own completion event see the
 * outcome. Dispose detaches those handlers again.
 */
using Sylenix.Logging;
using BraviTra.Controls;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

namespace BraviTra.Wpf.Renderers
{
    public class WebView2Renderer : ViewRenderer<CustomWebView, Microsoft.Web.WebView2.Wpf.WebView2>
    {
        /// <summary>
        /// Looked up on every access rather than stored in a field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<WebView2Renderer>();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // CoreWebView2 stays null until EnsureCoreWebView2Async has completed, so a
                // control that never loaded a source has no handlers to detach.
                if (Control?.CoreWebView2 != null)
                {
                    Control.CoreWebView2.NavigationStarting -= OnNavigationStarting;
                    Control.CoreWebView2.NewWindowRequested -= OnNewWindowRequested;
                    Control.CoreWebView2.NavigationCompleted -= OnNavigationCompleted;
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomWebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The native control is created only for the first element; a later element reuses
                // it and just reloads its source.
                if (Control == null)
                {
                    var webView = new Microsoft.Web.WebView2.Wpf.WebView2();
                    SetNativeControl(webView);
                }

                LoadSource();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                LoadSource();
            }
        }

        /// <summary>
        /// Being async void, its exceptions cannot reach the caller, so the catch block logs them.
        /// Callers may return before navigation begins, and ConfigureAwait(true) resumes on the
        /// captured UI context so the control is touched from its own thread.
        /// </summary>
        private async void LoadSource()
        {
            try
            {
                if(Element?.Source is null)
                {
                    log.Warn(m => m("The source of the WebView is null, skipping loading."));
                    return;
                }

                await Control.EnsureCoreWebView2Async().ConfigureAwait(true);

                // LoadSource runs on every Source change, so handlers are removed before being
                // added; otherwise each reload would attach another copy and every event would be
                // handled several times.
                Control.CoreWebView2.NavigationStarting -= OnNavigationStarting;
                Control.CoreWebView2.NewWindowRequested -= OnNewWindowRequested;
                Control.CoreWebView2.NavigationCompleted -= OnNavigationCompleted;

                Control.CoreWebView2.NavigationStarting += OnNavigationStarting;
                Control.CoreWebView2.NewWindowRequested += OnNewWindowRequested;
                Control.CoreWebView2.NavigationCompleted += OnNavigationCompleted;

                // disable context menus and dev tools
                Control.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                Control.CoreWebView2.Settings.AreDevToolsEnabled = false;
                Control.CoreWebView2.Settings.HiddenPdfToolbarItems =
                                    CoreWebView2PdfToolbarItems.Save |
                                    CoreWebView2PdfToolbarItems.Print |
                                    CoreWebView2PdfToolbarItems.SaveAs |
                                    CoreWebView2PdfToolbarItems.FullScreen |
                                    CoreWebView2PdfToolbarItems.MoreSettings;

                // A Source that is neither a URL nor an HTML source still gets the settings above
                // but starts no navigation.
                if (Element.Source is UrlWebViewSource urlWebViewSource)
                {
                    Control.CoreWebView2.Navigate(urlWebViewSource.Url);
                }
                else if (Element.Source is HtmlWebViewSource htmlWebViewSource)
                {
                    Control.CoreWebView2.NavigateToString(htmlWebViewSource.Html);
                }
            }
            catch(Exception ex)
            {
                log.Error(m => m("An error occurred when loading the source on a WebView2."), ex);
            }
        }

        private void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            log.Info(m => m("WebView2Renderer navigation starting for URL: {0}", e.Uri));

            // The Forms Navigating event receives the element's current Source and the requested
            // URI; if a handler sets Cancel, the WebView2 navigation is cancelled before it
            // begins.
            var args = new WebNavigatingEventArgs(
                                                    WebNavigationEvent.NewPage,
                                                    Element.Source,
                                                    e.Uri
                                                  );

            ((IWebViewController)Element).SendNavigating(args);

            if (args.Cancel)
            {
                e.Cancel = true;
            }
        }

        private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            log.Info(m => m("WebView2Renderer navigation completed with success: {0}, HTTP status code: {1}, Web error status: {2}",
                                                e.IsSuccess, e.HttpStatusCode, e.WebErrorStatus.ToString()));

            // Queued to the main thread, so Element is read when the action runs, not when the
            // event fired. Result mapping: IsSuccess gives Success, a failure whose WebErrorStatus
            // is OperationCanceled gives Cancel, and any other failure gives Failure.
            Device.BeginInvokeOnMainThread(() =>
            {
                ((IWebViewController)Element)?.SendNavigated(new WebNavigatedEventArgs(
                                                    WebNavigationEvent.NewPage,
                                                    Element.Source,
                                                    null,
                                                    e.IsSuccess 
                                                        ? WebNavigationResult.Success 
                                                        : e.WebErrorStatus == CoreWebView2WebErrorStatus.OperationCanceled 
                                                            ? WebNavigationResult.Cancel 
                                                            : WebNavigationResult.Failure
                                                    )
                                                );

                // Raised after SendNavigated and carries the raw success flag, HTTP status code
                // and web error status for listeners that need more than the Forms result.
                Element?.RaiseNavigationCompleted(new CustomWebViewNavigationEventArgs(
                                                    e.IsSuccess,
                                                    e.HttpStatusCode,
                                                    e.WebErrorStatus
                                                    ));
            });
        }

        private void OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            log.Warn(m => m("WebView2Renderer received a new window request for URL: {0}. This is not supported in the WPF renderer and will be cancelled.", e.Uri));
            // Marking the request handled without supplying a new window keeps WebView2 from
            // opening its own popup, so the link is dropped.
            e.Handled = true;
        }
    }
}
