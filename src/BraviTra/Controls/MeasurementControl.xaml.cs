/*
 * A reusable Xamarin.Forms view that exposes a measurement value and a display mode as bindable
 * properties, with its layout built from compiled XAML in the constructor.
 */
using QualaNor.Client.Shared.Enums;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using BraviTra.Core.Extensions;
using BraviTra.Core.ViewModels;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeasurementControl : ContentView
    {
        /// <summary>
        /// Defaults to ValueOnly and binds one-way unless a binding says otherwise; no
        /// property-changed callback is registered.
        /// </summary>
        public static readonly BindableProperty DisplayModeProperty = BindableProperty.Create(nameof(DisplayMode), typeof(MeasurandDisplayMode), typeof(MeasurementControl), MeasurandDisplayMode.ValueOnly, BindingMode.OneWay);
        public MeasurandDisplayMode DisplayMode               
        {
            get => (MeasurandDisplayMode)GetValue(DisplayModeProperty);
            set => SetValue(DisplayModeProperty, value);
        }
        /// <summary>
        /// Starts as null until a binding or the setter supplies a value.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(PropertyValue), typeof(MeasurementControl), null, BindingMode.OneWay);
        public PropertyValue Value
        {
            get => (PropertyValue)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }


        public MeasurementControl()
		{
			// Builds the XAML-defined children of this view.
			InitializeComponent();
		}	
    }
}
