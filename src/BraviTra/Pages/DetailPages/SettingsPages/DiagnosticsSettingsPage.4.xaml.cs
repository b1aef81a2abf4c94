/*
 * Builds, in code, the view shown for each sensor diagnostics item on a settings page, with every
 * label bound to properties of that item. Each view stacks a horizontal header (name, measurement
 * time, update interval) above a telemetry row whose visibility follows the measurement's Rssi
 * path. Styles and converters are fetched by key through FindResource, page resources first and
 * then application resources, so every key must exist in one of them before a view is built.
 */
using BraviTra.Resources;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosticsSettingsPage : SettingsDetailsPage
    {
        /// <summary>
        /// InitializeComponent loads the XAML, which fills the page-level Resources that
        /// FindResource searches first.
        /// </summary>
        public DiagnosticsSettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each access returns a new template, and its factory runs CreateSensorDiagnosticsView
        /// once per item, so no controls are shared between items.
        /// </summary>
        private DataTemplate SensorDiagnosticsTemplate => new DataTemplate(CreateSensorDiagnosticsView);

        private View CreateSensorDiagnosticsView()
        {
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(CreateBoundLabel("TableCellStyle", new Binding("FullName")));
            // The format string goes to the converter as its parameter rather than to
            // Binding.StringFormat.
            header.Children.Add(CreateBoundLabel("FieldValueStyle",
                new Binding("CurrentMeasurement.Timestamp",
                    converter: FindResource<IValueConverter>("ToLocalTime"),
                    converterParameter: "{0:d} {0:HH\\:mm\\:ss.fff}")));
            header.Children.Add(CreateBoundLabel("FieldValueStyle",
                new Binding("UpdateInterval",
                    converter: FindResource<IValueConverter>("StringFormat"),
                    converterParameter: "({0:s'.'ff}s)")));

            var telemetry = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The IsNotNull converter on the Rssi path shows or hides the whole telemetry row,
            // including the details column added later.
            telemetry.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CurrentMeasurement.Info.Rssi", converter: FindResource<IValueConverter>("IsNotNull")));
            telemetry.Children.Add(new Label
            {
                Style = FindResource<Style>("TableCellStyle"),
                Text = ""
            });

            var details = new StackLayout { Orientation = StackOrientation.Vertical };
            details.Children.Add(CreateFormattedLabel("MeasurementCounter.Value",
                LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_MeasurementCounter_Value));
            details.Children.Add(CreateFormattedLabel("MeasurementCounter.DateUpdated",
                LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_MeasurementCounter_DateUpdated));
            details.Children.Add(CreateFormattedLabel("CurrentMeasurement.Info.Rssi",
                LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Rssi));
            details.Children.Add(CreateFormattedLabel("RssiAverage",
                LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_AverageRssi));

            var outOfRange = new Label
            {
                Style = FindResource<Style>("FontSizeXS"),
                Text = LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_OutOfRange
            };
            // Only this label's visibility depends on IsInTelemetryRange, passed through the
            // Invert converter.
            outOfRange.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsInTelemetryRange", converter: FindResource<IValueConverter>("Invert")));
            details.Children.Add(outOfRange);

            details.Children.Add(CreateFormattedLabel("CurrentRegion",
                LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_CurrentRegion));
            details.Children.Add(CreateFormattedLabel("SmoothedRegion",
                LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_SmoothedRegion));

            telemetry.Children.Add(details);

            var root = new StackLayout();
            root.Children.Add(header);
            root.Children.Add(telemetry);
            return root;
        }

        /// <summary>
        /// Each details line uses the extra-small style and passes the localized text as the
        /// parameter of the StringFormat converter applied to the bound value.
        /// </summary>
        private Label CreateFormattedLabel(string path, string format)
        {
            return CreateBoundLabel("FontSizeXS",
                new Binding(path, converter: FindResource<IValueConverter>("StringFormat"), converterParameter: format));
        }

        private Label CreateBoundLabel(string styleKey, Binding textBinding)
        {
            var label = new Label { Style = FindResource<Style>(styleKey) };
            label.SetBinding(Label.TextProperty, textBinding);
            return label;
        }

        /// <summary>
        /// The application dictionary is read without a check, so a key missing from both
        /// dictionaries fails there, and a value of another type fails the cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
