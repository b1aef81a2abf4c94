/*
 * A ListBox preset to show each item's Key in a horizontal, wrapping layout.
 */
using BraviTra.Helpers;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    public class OptionsBox : ListBox
    {
        public OptionsBox()
        {
            DisplayMemberPath = nameof(ValueAssessment<object>.Key);

            Orientation = StackOrientation.Horizontal;

            ItemsPanel = new WrapLayout();
        }
    }
}
