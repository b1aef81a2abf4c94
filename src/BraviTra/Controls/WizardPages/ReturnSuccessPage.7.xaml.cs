/*
 * Builds a data template that shows each item's converted value in a centered grid, coloured like
 * AlarmTriggeredLabel, resolving resources from the page first and then the application.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
	public partial class ReturnSuccessPage : HoldablePage
	{
		private DataTemplate CreateHp10DoseTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					ColumnSpacing = 8,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness(4)
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var spacer = new Label
				{
					Style = FindResource("VerticalSpacerStyle") as Style
				};
				// The spacer sets no column, so it shares column 0 with doseView.
				grid.Children.Add(spacer);

				var doseView = new PropertyValueView();
				Grid.SetColumn(doseView, 0);
				// Path "." binds the whole item, and "Hp10Dose" is passed as the converter
				// parameter.
				doseView.SetBinding(PropertyValueView.PropertyValueProperty,
					new Binding(".", BindingMode.OneWay, FindResource("PropertyValueConverter") as IValueConverter, "Hp10Dose"));
				doseView.SetBinding(PropertyValueView.TextColorProperty,
					new Binding("TextColor", source: AlarmTriggeredLabel));
				grid.Children.Add(doseView);

				return grid;
			});
		}

		private object FindResource(string key)
		{
			// A key found in neither dictionary yields null, so the as-casts above leave Style or
			// the converter null.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
