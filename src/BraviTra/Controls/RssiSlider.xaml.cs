/*
 * Code-behind for a content view whose layout is defined in compiled XAML.
 */
using BraviTra.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RssiSlider : ContentView
    {
        public RssiSlider ()
        {
// Builds the XAML-declared child elements; without this call the view stays empty.
InitializeComponent ();
        }

    }
}
