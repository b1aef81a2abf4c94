/*
 * Builds the diagnostics settings page in code: a log level picker, the machine name, network
 * addresses, telemetry counters and a per-sensor diagnostics list, above a row of report and
 * log-download buttons. The network and diagnostics sections rebind their BindingContext to
 * sub-objects of the page's context, while the telemetry list binds through the page itself.
 * Styles and converters come from the settings resources first, then from application resources.
 */
#pragma warning disable XFO0002 // Xamarin.Forms Markup extension usage is discouraged

using System;
using System.IO;
using System.Linq;
using Autofac;
using BraviTra.Controls;
using BraviTra.Resources;
using Xamarin.Forms;

namespace BraviTra.Pages.DetailPages.SettingsPages;

public partial class DiagnosticsSettingsPage : SettingsDetailsPage
{
	/// <summary>
	/// Serves as the explicit binding source, so the telemetry list resolves its path from the page
	/// rather than from an inherited context.
	/// </summary>
	private DiagnosticsSettingsPage Self;
	private Picker LogLevelPicker;

	private void InitializeComponent()
	{
		var resources = new ResourceDictionary();
		resources.SetAndLoadSource(new Uri("SettingsResources.xaml;assembly=BraviTra", UriKind.RelativeOrAbsolute), "Pages/DetailPages/SettingsPages/SettingsResources.xaml", typeof(DiagnosticsSettingsPage).Assembly, null);
		Resources = resources;
		Self = this;

		LogLevelPicker = new Picker
		{
			HorizontalOptions = LayoutOptions.Start,
			ItemDisplayBinding = new Binding("Value")
		};
		LogLevelPicker.SelectedIndexChanged += LogLevelPicker_SelectedIndexChanged;
		var logLevelLayout = new StackLayout
		{
			Children =
			{
				CreateLabel("SettingsPage_FieldTitleStyle", LocalizedText.BasicSettingsWindow_LogLevel),
				LogLevelPicker
			}
		};

		var machineNameLayout = new StackLayout
		{
			Children =
			{
				CreateLabel("SettingsPage_FieldTitleStyle", LocalizedText.BasicSettingsWindow_MachineName),
				CreateLabel("FieldValueStyle", Environment.MachineName)
			}
		};

		var networkLayout = new StackLayout
		{
			Children =
			{
				CreateLabel("SettingsPage_FieldTitleStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Network),
				new StackLayout
				{
					Style = (Style)FindResource("DefinitionListStyle"),
					Children =
					{
						CreateRow(
							CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Network_IPv4),
							CreateBoundLabel(new Binding("IPv4Address", stringFormat: "{0}"))),
						CreateRow(
							CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Network_IPv6),
							CreateBoundLabel(new Binding("IPv6Address", stringFormat: "{0}")))
					}
				}
			}
		};
		networkLayout.SetBinding(BindingContextProperty, new Binding("NetworkInfo"));

		var toLocalTime = (IValueConverter)FindResource("ToLocalTime");
		var telemetryList = new StackLayout
		{
			Style = (Style)FindResource("DefinitionListStyle"),
			Children =
			{
				CreateRow(
					CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Receiver),
					CreateBoundLabel(new Binding("TelemetryReceiver.Port.DisplayName"))),
				CreateRow(
					CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Monitor_DateConnected),
					CreateBoundLabel(new Binding("Monitor.DateConnected", converter: toLocalTime, converterParameter: "{0:d} {0:HH\\:mm\\:ss.fff}"))),
				CreateRow(
					CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Monitor_BytesReadCounter_Value),
					CreateBoundLabel(new Binding("Monitor.BytesReadCounter.Value", stringFormat: "{0:N0}"))),
				CreateRow(
					CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Monitor_MeasurementCounter_Value),
					CreateBoundLabel(new Binding("Monitor.MeasurementCounter.Value", stringFormat: "{0:N0}"))),
				CreateRow(
					CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Monitor_MeasurementCounter_DateUpdated),
					CreateBoundLabel(new Binding("Monitor.MeasurementCounter.DateUpdated", converter: toLocalTime, converterParameter: "{0:d} {0:HH\\:mm\\:ss.fff}")))
			}
		};
		telemetryList.SetBinding(BindingContextProperty, new Binding("MasterViewModel.DeviceSelector.TelemetryWrapper", source: Self));

		var emptyDiagnosticsLabel = CreateLabel("FieldValueStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_EmptyMessage);
		emptyDiagnosticsLabel.SetBinding(IsVisibleProperty, new Binding("TelemetryDiagnostics.IsEmpty"));

		var templateLoader = new DiagnosticsRowTemplate { root = this };
		var diagnosticsTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
		var diagnosticsItems = new ItemsControl();
		diagnosticsItems.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TelemetryDiagnostics"));
		diagnosticsItems.SetValue(ItemsControl.ItemTemplateProperty, diagnosticsTemplate);

		var diagnosticsLayout = new StackLayout
		{
			Style = (Style)FindResource("DefinitionListStyle"),
			Children =
			{
				CreateRow(
					new Label { Style = (Style)FindResource("TableHeaderStyle") },
					CreateLabel("TableHeaderStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry_Timestamp)),
				emptyDiagnosticsLabel,
				diagnosticsItems
			}
		};
		diagnosticsLayout.SetBinding(BindingContextProperty, new Binding("TelemetryDiagnoser"));

		var telemetryLayout = new StackLayout
		{
			Children =
			{
				CreateLabel("SettingsPage_FieldTitleStyle", LocalizedText.BasicSettingsWindow_Diagnostics_Telemetry),
				telemetryList,
				diagnosticsLayout
			}
		};

		var settingsLayout = new StackLayout
		{
			Style = (Style)FindResource("SettingsGroupStyle"),
			Children = { logLevelLayout, machineNameLayout, networkLayout, telemetryLayout }
		};
		Grid.SetRow(settingsLayout, 0);
		Grid.SetColumn(settingsLayout, 0);

		var invert = (IValueConverter)FindResource("Invert");

		var sendReportButton = new CustomContentButton();
		Grid.SetColumn(sendReportButton, 0);
		sendReportButton.SetValue(CustomContentButton.ClassProperty, ButtonClass.Primary);
		sendReportButton.SetBinding(IsEnabledProperty, new Binding("IsSendingReport", converter: invert));
		sendReportButton.Tapped += SendReportButton_Tapped;
		sendReportButton.SetValue(CustomContentButton.CustomContentProperty, CreateButtonContent("envelope", LocalizedText.BasicSettingsWindow_SendReport));

		var downloadLogsButton = new CustomContentButton();
		Grid.SetColumn(downloadLogsButton, 1);
		downloadLogsButton.SetValue(CustomContentButton.ClassProperty, ButtonClass.Info);
		downloadLogsButton.Tapped += DownloadLogsButton_Tapped;
		downloadLogsButton.SetBinding(IsEnabledProperty, new Binding("IsDownloadingLogsToUsb", converter: invert));
		downloadLogsButton.SetValue(CustomContentButton.CustomContentProperty, CreateButtonContent("download", LocalizedText.BasicSettingsWindow_DownloadLogs));

		var buttonsGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Star }
			},
			Children = { sendReportButton, downloadLogsButton }
		};

		var actionsLayout = new StackLayout
		{
			Style = (Style)FindResource("SettingsGroupStyle"),
			Children = { buttonsGrid }
		};
		Grid.SetRow(actionsLayout, 1);
		Grid.SetColumn(actionsLayout, 0);

		var rootGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Star },
				new RowDefinition { Height = GridLength.Auto }
			},
			Children = { settingsLayout, actionsLayout }
		};

		templateLoader.parentValues = new object[] { diagnosticsTemplate, diagnosticsItems, diagnosticsLayout, telemetryLayout, settingsLayout, rootGrid, this };

		Content = rootGrid;
	}

	private object FindResource(string key)
	{
		// Page-level resources win over application resources with the same key.
		if (Resources.TryGetValue(key, out object value))
		{
			return value;
		}

		return Application.Current.Resources[key];
	}

	private Label CreateLabel(string styleKey, string text)
	{
		return new Label { Style = (Style)FindResource(styleKey), Text = text };
	}

	private Label CreateBoundLabel(Binding binding)
	{
		var label = new Label { Style = (Style)FindResource("FieldValueStyle") };
		label.SetBinding(Label.TextProperty, binding);
		return label;
	}

	private static StackLayout CreateRow(View header, View value)
	{
		return new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Children = { header, value }
		};
	}

	private StackLayout CreateButtonContent(string iconKey, string text)
	{
		return new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			Spacing = 8d,
			Children =
			{
				new Label
				{
					// The icon glyph is itself a resource, looked up by key and drawn with the
					// fa-S style.
					Style = (Style)FindResource("fa-S"),
					Text = (string)FindResource(iconKey),
					TextColor = Color.White
				},
				new Label
				{
					FontSize = (double)FindResource("FontSizeS"),
					Text = text,
					TextColor = Color.White,
					VerticalOptions = LayoutOptions.Center
				}
			}
		};
	}

	/// <summary>
	/// The row template of the telemetry diagnostics list: the sensor's full name and the time of
	/// its last measurement, beside the list's empty and "Timestamp" headers.
	/// </summary>
	private class DiagnosticsRowTemplate
	{
		public object[] parentValues;
		public DiagnosticsSettingsPage root;

		/// <summary>
		/// The DataTemplate calls this for each diagnostics item, so every row gets new label
		/// instances.
		/// </summary>
		public object LoadDataTemplate()
		{
			var name = new Label { Style = (Style)root.FindResource("TableHeaderStyle") };
			name.SetBinding(Label.TextProperty, new Binding("FullName"));

			var timestamp = root.CreateBoundLabel(new Binding("CurrentMeasurement.Timestamp", converter: (IValueConverter)root.FindResource("ToLocalTime"), converterParameter: "{0:d} {0:HH\\:mm\\:ss.fff}"));

			return CreateRow(name, timestamp);
		}
	}
}
