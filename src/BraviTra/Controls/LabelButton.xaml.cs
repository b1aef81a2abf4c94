/*
 * A Label that serves as a button: when LabelButton_Tapped runs, it re-raises the tap as this
 * control's Tapped event.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Effects;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelButton : Label
    {
        public event EventHandler Tapped;

        public LabelButton()
        {
            InitializeComponent();
        }

        void LabelButton_Tapped(object sender, EventArgs e)
        {
            if (Tapped is not null)
            {
                // Sends the label itself as sender, so subscribers see this control rather than
                // the tap source.
                Tapped(this, e);
            }
        }
    }
}
