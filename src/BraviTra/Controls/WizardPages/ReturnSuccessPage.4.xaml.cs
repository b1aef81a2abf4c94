/*
 * Shows a sensor's details on a page by binding its named view elements to sensor properties.
 */
using BraviTra.Context;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnSuccessPage : HoldablePage
    {
        public ReturnSuccessPage()
        {
            // Runs first because it creates the named elements the bindings below attach to.
            InitializeComponent();

            SetSensorBinding(SensorImage, nameof(Sensor.Icon), BindingMode.OneWay);
            SetSensorBinding(SerialNumber, nameof(Sensor.SerialNumber), BindingMode.OneWay);
            // Passes no mode, so this binding uses SetSensorBinding's default.
            SetSensorBinding(Product, nameof(Sensor.SensorType));
            SetSensorBinding(ModelNumber, nameof(Sensor.ModelNumber), BindingMode.OneWay);
            SetSensorBinding(Firmware, nameof(Sensor.Firmware), BindingMode.OneWay);
            SetSensorBinding(Hardware, nameof(Sensor.HardwareVersion), BindingMode.OneWay);
        }
    }
}
