/*
 * Builds a side-menu row from an icon label and a text label, both bound to this control's own
 * bindable properties. A tap anywhere on the row raises Tapped. IsSelected, TextColor and
 * BackgroundHoverColor each call UpdateColors when they change, which recolours both labels and
 * the background. Nothing here tracks pointer hover, so the hover colours appear only while the
 * item is selected.
 */
using System;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    /// <summary>
    /// An entry of a side menu: an icon glyph and a text, highlighted while selected or hovered,
    /// raising Tapped when tapped.
    /// </summary>
    public class MenuItem : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(MenuItem));
        /// <summary>
        /// Bound to the icon label's Rotation, so it turns only the glyph, not the text.
        /// </summary>
        public static readonly BindableProperty IconRotateProperty = BindableProperty.Create(nameof(IconRotate), typeof(double), typeof(MenuItem), 0d);
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(MenuItem), false,
            propertyChanged: (bindable, oldValue, newValue) => ((MenuItem)bindable).UpdateColors());
        /// <summary>
        /// Until one of the three properties with a callback changes, UpdateColors never runs, and
        /// the labels keep their own default colours.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MenuItem), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((MenuItem)bindable).UpdateColors());
        /// <summary>
        /// Has no change callback, so a new value shows only at the next recolour triggered by
        /// IsSelected, TextColor or BackgroundHoverColor.
        /// </summary>
        public static readonly BindableProperty TextHoverColorProperty = BindableProperty.Create(nameof(TextHoverColor), typeof(Color), typeof(MenuItem), Color.Default);
        public static readonly BindableProperty BackgroundHoverColorProperty = BindableProperty.Create(nameof(BackgroundHoverColor), typeof(Color), typeof(MenuItem), Color.Transparent,
            propertyChanged: (bindable, oldValue, newValue) => ((MenuItem)bindable).UpdateColors());

        private readonly Label icon = new Label { VerticalOptions = LayoutOptions.Center };
        private readonly Label text = new Label { VerticalOptions = LayoutOptions.Center };

        public MenuItem()
        {
            // Bindings use this control as their source, so they work whatever BindingContext the
            // row inherits.
            icon.SetBinding(Label.TextProperty, new Binding(nameof(Icon), source: this));
            icon.SetBinding(RotationProperty, new Binding(nameof(IconRotate), source: this));
            // The icon label takes its style from a dynamic resource, so replacing that resource
            // restyles it at run time.
            icon.SetDynamicResource(StyleProperty, "fa-S");
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { icon, text } };

            var tap = new TapGestureRecognizer();
            // The sender is replaced with this item, so handlers get the MenuItem rather than the
            // gesture recognizer.
            tap.Tapped += (sender, e) => Tapped?.Invoke(this, e);
            GestureRecognizers.Add(tap);
        }

        public event EventHandler Tapped;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public double IconRotate { get => (double)GetValue(IconRotateProperty); set => SetValue(IconRotateProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color TextHoverColor { get => (Color)GetValue(TextHoverColorProperty); set => SetValue(TextHoverColorProperty, value); }
        public Color BackgroundHoverColor { get => (Color)GetValue(BackgroundHoverColorProperty); set => SetValue(BackgroundHoverColorProperty, value); }

        /// <summary>A selected item is shown as hovered, so the current page stands out.</summary>
        private void UpdateColors()
        {
            // Icon and text always share one colour.
            icon.TextColor = text.TextColor = IsSelected ? TextHoverColor : TextColor;
            // An unselected item is always transparent, whatever BackgroundHoverColor holds.
            BackgroundColor = IsSelected ? BackgroundHoverColor : Color.Transparent;
        }
    }
}
