using Xamarin.Forms;

namespace BraviTra
{
    /// <summary>
    /// The empty page shown from the moment the app starts until its first real page is loaded.
    /// </summary>
    public class BlankPage : ContentPage
    {
        public BlankPage()
        {
            SetDynamicResource(StyleProperty, "ContentPageStyle");
        }
    }
}
