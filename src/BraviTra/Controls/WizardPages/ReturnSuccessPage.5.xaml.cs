/*
 * A Xamarin.Forms wizard page that hides its home button when the return wizard starts at the
 * return location step, and can build a dose summary row. The summary is a five-column grid with
 * two value views, a thin separator and two more value views. Each value view binds to its whole
 * data context through a shared converter, with a key string choosing the value, and takes its
 * text color from AlarmTriggeredLabel. Resources are looked up on the page first and then on the
 * application.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Runtime.Versioning;
using System.Xml.Serialization;
using Sylenix.Serialization;
using BraviTra.Core;
using BraviTra.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnSuccessPage : HoldablePage
    {
        public ReturnSuccessViewModel ViewModel => (ReturnSuccessViewModel)BindingContext;

        public ReturnSuccessPage()
        {
            // This must run before the ViewModel access below, because the binding context comes
            // from the XAML.
            InitializeComponent();
            // First() throws if WizardMenu.Steps is empty.
            ViewModel.HideHomeButton = WizardMenu.Steps.First() == ReturnWizardSteps.ReturnLocation;
        }

        private View LoadDoseSummaryTemplate()
        {
            var summaryGrid = new Grid
            {
                ColumnSpacing = 8,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(4),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };

            // No column is set here, so the spacer goes to column 0, the same cell as the first
            // value view.
            summaryGrid.Children.Add(new Label { Style = (Style)FindResource("VerticalSpacerStyle") });

            summaryGrid.Children.Add(CreatePropertyValueView(0, "HpGDose"));
            summaryGrid.Children.Add(CreatePropertyValueView(1, "HpGPeakRate"));

            var separator = new ContentView
            {
                WidthRequest = 2,
                Margin = new Thickness(8, 0),
            };
            // Column 2 sits between the pair in columns 0–1 and the pair in columns 3–4.
            Grid.SetColumn(separator, 2);
            // The separator's color tracks ResultFrame's OutlineColor as that value changes.
            separator.SetBinding(VisualElement.BackgroundColorProperty, new Binding("OutlineColor", source: ResultFrame));
            summaryGrid.Children.Add(separator);

            summaryGrid.Children.Add(CreatePropertyValueView(3, "HpNDose"));
            summaryGrid.Children.Add(CreatePropertyValueView(4, "HpNPeakRate"));

            return summaryGrid;
        }

        private PropertyValueView CreatePropertyValueView(int column, string converterParameter)
        {
            var view = new PropertyValueView();
            Grid.SetColumn(view, column);
            // The "." path hands the converter the entire binding context, and converterParameter
            // tells it which value to produce.
            view.SetBinding(
                PropertyValueView.PropertyValueProperty,
                new Binding(".", BindingMode.OneWay, (IValueConverter)FindResource("PropertyValueConverter"), converterParameter));
            view.SetBinding(PropertyValueView.TextColorProperty, new Binding("TextColor", source: AlarmTriggeredLabel));
            return view;
        }

        private object FindResource(string key)
        {
            // Page-level entries shadow application-level ones with the same key. If the key is in
            // neither, the application dictionary's indexer throws.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
