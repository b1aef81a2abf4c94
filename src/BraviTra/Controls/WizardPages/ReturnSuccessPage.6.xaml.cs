/*
 * Builds in code a centered, single-column grid that shows a PropertyValueView for the page's
 * binding context. Resources are looked up on the page first, then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ReturnSuccessPage : HoldablePage
{
    private View LoadHp10DoseTemplate()
    {
        var grid = new Grid
        {
            ColumnSpacing = 8,
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(4)
        };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        // The spacer and the value view both land in the default row 0 and column 0, so they share
        // one cell.
        var spacer = new Label { Style = (Style)FindStaticResource("VerticalSpacerStyle") };
        grid.Children.Add(spacer);

        var valueView = new PropertyValueView();
        Grid.SetColumn(valueView, 0);
        // The path "." hands the whole binding context to the converter, and "Hp10Dose" is passed
        // only as the converter parameter.
        valueView.SetBinding(
            PropertyValueView.PropertyValueProperty,
            new Binding(".", BindingMode.OneWay, (IValueConverter)FindStaticResource("PropertyValueConverter"), "Hp10Dose"));
        // The text color tracks AlarmTriggeredLabel's TextColor.
        valueView.SetBinding(
            PropertyValueView.TextColorProperty,
            new Binding(nameof(Label.TextColor), source: AlarmTriggeredLabel));
        grid.Children.Add(valueView);

        return grid;
    }

    private object FindStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // This is the fallback when the page has no match, and it yields null when there is no
        // current application or the key is absent.
        var appResources = Application.Current?.Resources;
        return appResources != null && appResources.TryGetValue(key, out value) ? value : null;
    }
}
