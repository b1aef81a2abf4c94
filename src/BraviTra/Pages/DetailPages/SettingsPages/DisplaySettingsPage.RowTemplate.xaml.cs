/*
 * Builds the display settings list's row template: a sensor type's display name beside an edit
 * button, styled from resources looked up in the page first, then the application. The button
 * stays disabled while settings sync is on.
 */
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Resources;
using BraviTra.ViewModels;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
	public partial class DisplaySettingsPage : SettingsDetailsPage
	{
		DataTemplate SectionLoader()
		{
			return new DataTemplate(() =>
			{
				var sensorTypeLabel = new Label();
				sensorTypeLabel.Style = (Style)FindStaticResource("TableCellStyle");
				sensorTypeLabel.SetBinding(Label.TextProperty, "SensorType.DisplayName");
				sensorTypeLabel.VerticalOptions = LayoutOptions.Center;

				var editButton = new CustomButton();
				// Every row's button raises the same Tapped handler.
				editButton.Tapped += EditDisplayPropertyConfigButton_Tapped;
				editButton.Style = (Style)FindStaticResource("EditButtonStyle");
				// An explicit source makes this binding ignore the row's item and track the shared
				// Settings instance; the converter inverts the flag.
				editButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsSettingsSyncEnabled", converter: (IValueConverter)FindStaticResource("Invert"), source: Settings.Instance));
				editButton.Text = (string)FindStaticResource("tools");
				editButton.SetValue(CustomButton.FontFamilyProperty, "FontAwesome5FreeSolid");

				var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
				layout.Children.Add(sensorTypeLabel);
				layout.Children.Add(editButton);
				return layout;
			});
		}

		object FindStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// A missing key yields null, which the casts above pass on without throwing.
			return null;
		}
	}
}
