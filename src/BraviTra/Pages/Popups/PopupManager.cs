using Xamarin.Forms;

namespace BraviTra.Pages.Popups
{
    /// <summary>
    /// Shows one popup at a time over the current page, as a modal page, until it is hidden.
    /// </summary>
    public static class PopupManager
    {
        private static ContentPage current;

        public static void Show<T>(T popup) where T : View
        {
            Hide();
            current = new ContentPage { Content = popup, BackgroundColor = Color.FromRgba(0, 0, 0, 0.5) };
            Application.Current.MainPage.Navigation.PushModalAsync(current, false);
        }

        public static void Hide()
        {
            if (current is not null)
            {
                current = null;
                Application.Current.MainPage.Navigation.PopModalAsync(false);
            }
        }
    }
}
