/*
 * Picker renderer that makes the WPF ComboBox non-editable and applies the picker's font once it
 * differs from the default. UpdateFont runs when the element is set and when the font property
 * changes. The _fontApplied flag lets a later return to defaults reset the control to the medium
 * system font.
 */
using Xamarin.Forms.Platform.WPF;
using ComboBox = System.Windows.Controls.ComboBox;
using FontStyle = System.Windows.FontStyle;
using FontWeight = System.Windows.FontWeight;
using FrameworkElement = System.Windows.FrameworkElement;
using TextBlock = System.Windows.Controls.TextBlock;
using TextTrimming = System.Windows.TextTrimming;
using Thickness = System.Windows.Thickness;
using XColor = Xamarin.Forms.Color;
using XPicker = Xamarin.Forms.Picker;

namespace BraviTra.Wpf.Renderers
{
    public class WpfPickerRenderer : Xamarin.Forms.Platform.WPF.PickerRenderer
    {
        /// <summary>
        /// Set after the first font is applied. Until then a default font is left to the control's
        /// own styling.
        /// </summary>
        bool _fontApplied;

        protected override void OnElementChanged(Xamarin.Forms.Platform.WPF.ElementChangedEventArgs<XPicker> e)
        {
            base.OnElementChanged(e);
            UpdateFont();
            Control.IsEditable = false;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == Xamarin.Forms.Label.FontProperty.PropertyName)
                UpdateFont();
        }

        void UpdateFont()
        {
            if (Control == null)
                return;

            var self = Element;
            if (self == null || (IsDefault(self) && !_fontApplied))
                return;

            // Example: a picker set to size 20 and then back to the default gets the Medium system
            // size rather than staying at 20.
            var font = IsDefault(self)
                ? Xamarin.Forms.Font.SystemFontOfSize(Xamarin.Forms.NamedSize.Medium)
                : (self.FontFamily == null
                    ? Xamarin.Forms.Font.SystemFontOfSize(self.FontSize)
                    : Xamarin.Forms.Font.OfSize(self.FontFamily, self.FontSize));

            Control.ApplyFont(font);
            _fontApplied = true;
        }

        /// <summary>
        /// Default means no family, the Label default named size and no attributes. A change to any
        /// one of these counts as a custom font.
        /// </summary>
        internal static bool IsDefault(Xamarin.Forms.Internals.IFontElement self) =>
			self.FontFamily == null && self.FontSize == Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Default, typeof(Xamarin.Forms.Label), true) && self.FontAttributes == Xamarin.Forms.FontAttributes.None;
	}
}
