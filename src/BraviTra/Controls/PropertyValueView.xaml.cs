/*
 * A reusable Xamarin.Forms view exposing a PropertyValue and a text color as bindable properties,
 * which its compiled XAML and callers can bind to.
 */
using BraviTra.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PropertyValueView : ContentView
    {
        /// <summary>
        /// Created without a default, so PropertyValue stays null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty PropertyValueProperty =
            BindableProperty.Create(
                nameof(PropertyValue),
                typeof(PropertyValue),
                typeof(PropertyValueView));

        public PropertyValue PropertyValue
        {
            get => (PropertyValue)this.GetValue(PropertyValueProperty);
            set => this.SetValue(PropertyValueProperty, value);
        }

        /// <summary>
        /// Defaults to white when nothing sets it.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(
                nameof(TextColor),
                typeof(Color),
                typeof(PropertyValueView),
                Color.White);

        public Color TextColor
        {
            get => (Color)this.GetValue(TextColorProperty);
            set => this.SetValue(TextColorProperty, value);
        }


        public PropertyValueView()
        {
            // Builds the child elements declared in the XAML markup.
            this.InitializeComponent();
        }
    }
}
