/*
 * Builds a centered grid that shows a dose value through a PropertyValueView. Styles and
 * converters come from a lookup that checks the page's resources first and then the application's,
 * so both keys must exist in one of them or building the view throws.
 */
using System.Collections.Generic;
using BraviTra.Core.Enums;
using Xamarin.Forms;
using BraviTra.Resources.Localization;
using NewGlobalNavigationService = BraviTra.Core.GlobalNavigationService;
using QualaNor.Client.Shared;
using BraviTra.Core;

namespace BraviTra.Controls.WizardPages
{
    public partial class ReturnSuccessPage : HoldablePage
    {
        private View CreateDoseItemView()
        {
            var grid = new Grid
            {
                ColumnSpacing = 8,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(4),
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            grid.Children.Add(new Label { Style = (Style)LookupStaticResource("VerticalSpacerStyle") });

            var valueView = new PropertyValueView();
            Grid.SetColumn(valueView, 0);
            // Binds to the whole binding context and passes "Hp10Dose" to the converter as its
            // parameter.
            valueView.SetBinding(
                PropertyValueView.PropertyValueProperty,
                new Binding(".", BindingMode.OneWay, (IValueConverter)LookupStaticResource("PropertyValueConverter"), "Hp10Dose"));
            // The value's text color follows AlarmTriggeredLabel's TextColor.
            valueView.SetBinding(
                PropertyValueView.TextColorProperty,
                new Binding("TextColor", source: AlarmTriggeredLabel));
            grid.Children.Add(valueView);

            return grid;
        }

        private object LookupStaticResource(string key)
        {
            // Page-level keys win over application-level keys with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached only when neither dictionary has the key.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
