/*
 * Registers two two-way bindable properties on the master page, the shown detail page and the
 * menu-open flag, each invoking its change callback when set.
 */
using BraviTra.Pages.DetailPages.Abstractions;
using Xamarin.Forms;

namespace BraviTra.Pages
{
  public partial class MasterPage : ContentPage
  {
    /// <summary>
    /// Registered under the name Detail, so bindings target the Detail property; defaults to null.
    /// </summary>
    public static readonly BindableProperty DetailViewProperty =
      BindableProperty.Create(nameof(Detail), typeof(DetailPage), typeof(MasterPage), null,
        BindingMode.TwoWay, null, OnDetailChanged);

    /// <summary>
    /// Defaults to false, so the menu starts closed.
    /// </summary>
    public static readonly BindableProperty IsMenuOpenProperty =
      BindableProperty.Create(nameof(IsMenuOpen), typeof(bool), typeof(MasterPage), false,
        BindingMode.TwoWay, null, OnIsMenuOpenChanged);
  }
}
