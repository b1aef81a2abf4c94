using System.Net;

namespace System.Net
{
  /// <summary>
  /// Provides extension methods for the CookieContainer class to support cookie expiration.
  /// </summary>
  public static class CookieContainerExtensions
  {
    /// <summary>
    /// Extends CookieContainer functionality by expiring cookies associated with a specified URI.
    /// </summary>
    /// <param name="cookieContainer">The existing cookie container containing cookies to be expired.</param>
    /// <param name="uri">The URI specifying the scope of cookies to be expired.</param>
    /// <description> Iterates through cookies in the specified container related to the given URI, marking each as expired. </description>
    /// <example> <code language="C#" title="Expire Cookies Context"> CookieContainerExtensions.ExpireCookies(myCookieContainer, new Uri("https://example.com")); </code> </example>
    public static void ExpireCookies(this CookieContainer cookieContainer, Uri uri)
    {
      // GetCookies returns only the cookies that match this address. Setting Expired on them
      // removes them from later requests for it.
      foreach (Cookie item in cookieContainer.GetCookies(uri))
      {
        item.Expired = true;
      }
    }
  }
}
