/*
 * Carries the result of a finished navigation in an event argument: the success flag, the HTTP
 * status code and the WebView2 error status. CustomWebView does not detect navigation itself.
 * Other code calls RaiseNavigationCompleted to fire DetailedNavigationCompleted.
 */
using System;
using Microsoft.Web.WebView2.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
  public class CustomWebViewNavigationEventArgs : EventArgs
  {
    public CustomWebViewNavigationEventArgs(bool isSuccess, int httpStatusCode, CoreWebView2WebErrorStatus errorStatus)
    {
      IsSuccess = isSuccess;
      HttpStatusCode = httpStatusCode;
      ErrorStatus = errorStatus;
    }

    public bool IsSuccess { get; }
    public int HttpStatusCode { get; }
    public CoreWebView2WebErrorStatus ErrorStatus { get; }
  }

  /// <summary>
  /// A web view that surfaces more navigation completion details than the default <see cref="WebView"/>.
  /// </summary>
  public class CustomWebView : WebView
  {
    public event EventHandler<CustomWebViewNavigationEventArgs> DetailedNavigationCompleted;

    /// <summary>
    /// Public so code outside the control can report completion, and the null-conditional call does
    /// nothing when no handler is attached.
    /// </summary>
    public void RaiseNavigationCompleted(CustomWebViewNavigationEventArgs e)
    {
      DetailedNavigationCompleted?.Invoke(this, e);
    }
  }
}
