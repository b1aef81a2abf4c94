using BraviTra.Core.ViewModels;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    /// <summary>
    /// Shows the elapsed time of the <see cref="StopwatchViewModel"/> it is bound to, as h:mm:ss.
    /// </summary>
    public class StopwatchView : ContentView
    {
        public StopwatchView()
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, nameof(StopwatchViewModel.Elapsed), stringFormat: "{0:h\\:mm\\:ss}");
            Content = label;
        }
    }
}
