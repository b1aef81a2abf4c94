/*
 * Pairs a text label with a boolean switch state; both setters hand their backing field by
 * reference to the inherited SetProperty, and the bool constructor sets the state through that
 * setter.
 */
using Sylenix.CS.Models;

namespace BraviTra.Controls
{
    public class CustomSwitchOption : NotifyPropertyChanged
    {
        public CustomSwitchOption()
        {
        }

        public CustomSwitchOption(bool value)
        {
            Value = value;
        }

        string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                SetProperty(ref text, value);
            }
        }

        bool value;
        public bool Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // this. picks the field over the setter's value parameter.
                SetProperty(ref this.value, value);
            }
        }
    }
}
