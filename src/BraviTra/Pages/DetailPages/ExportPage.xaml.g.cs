#pragma warning disable 1591

using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraviTra.Pages.DetailPages {
    
    
    public partial class ExportPage : global::BraviTra.Pages.DetailPages.Abstractions.DetailPage {
        
        private ExportPage Self;
        
        private global::BraviTra.Controls.ServerStateView ServerStateView;
        
        private void InitializeComponent() {
            var rootGrid = new Grid();
            var serverStateView = new ServerStateView();

            INameScope nameScope = NameScope.GetNameScope(this);
            if ((nameScope == null)) {
                nameScope = new NameScope();
            }
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Self", this);
            if ((this.StyleId == null)) {
                this.StyleId = "Self";
            }
            nameScope.RegisterName("ServerStateView", serverStateView);
            if ((serverStateView.StyleId == null)) {
                serverStateView.StyleId = "ServerStateView";
            }
            this.Self = this;
            this.ServerStateView = serverStateView;

            serverStateView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ServerStatus",
                converter: GetConverter("IsNotEqualTo"),
                converterParameter: ServerStatus.NotConnected));
            rootGrid.Children.Add(serverStateView);

            var contentGrid = new Grid {
                RowSpacing = 24,
                Margin = new Thickness(32, 24)
            };
            contentGrid.SetBinding(BindableObject.BindingContextProperty, new Binding("ExportViewModel"));
            contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible",
                converter: GetConverter("Invert"),
                source: serverStateView));
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollView = new CustomScrollView();
            Grid.SetRow(scrollView, 0);
            var fieldsLayout = new StackLayout { Spacing = 24 };

            // Update notice
            var updateFrame = new Frame {
                CornerRadius = 8f,
                Style = (Style)FindStaticResource("Alert-Warning")
            };
            updateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsUpdateAvailable", source: this));
            var updateLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            var updateIcon = new Label {
                Text = (string)FindStaticResource("info-circle"),
                Style = (Style)FindStaticResource("fa-M-Warning"),
                VerticalOptions = LayoutOptions.Center
            };
            updateLayout.Children.Add(updateIcon);
            var updateLabel = new Label {
                Text = LocalizedText.ExportPage_UpdateAvailable,
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindStaticResource("FontSizeXS")
            };
            updateLabel.SetDynamicResource(Label.TextColorProperty, "TextColor-Warning");
            updateLayout.Children.Add(updateLabel);
            var updateButton = new CustomButton();
            updateButton.SetValue(CustomContentButton.ClassProperty, ButtonClass.Info);
            updateButton.FontSize = (double)FindStaticResource("FontSizeXS");
            updateButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            updateButton.SetValue(CustomButton.TextProperty, LocalizedText.MasterPage_Menu_Settings);
            updateButton.Tapped += this.UpdateButton_Tapped;
            updateLayout.Children.Add(updateButton);
            updateFrame.Content = updateLayout;
            fieldsLayout.Children.Add(updateFrame);

            // Export period
            var periodLayout = new StackLayout();
            var periodTitle = new Label {
                Style = (Style)FindStaticResource("SettingsPage_FieldTitleStyle"),
                Text = LocalizedText.ExportPage_ExportPeriod
            };
            periodLayout.Children.Add(periodTitle);
            var periodListBox = new ListBox();
            periodListBox.SetBinding(ListBox.SelectedItemProperty, new Binding("SelectedExportPeriod"));
            periodListBox.SetValue(ListBox.ItemsSourceProperty, ExportViewModel.EXPORT_PERIOD_OPTIONS);
            periodListBox.SetValue(ListBox.DisplayMemberPathProperty, "Value");
            periodListBox.SetValue(ListBox.OrientationProperty, StackOrientation.Horizontal);
            periodListBox.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsExporting", converter: GetConverter("Invert")));
            periodLayout.Children.Add(periodListBox);
            var todayDescription = new Label {
                Style = (Style)FindStaticResource("FieldHelpStyle"),
                Text = LocalizedText.ExportPage_Today_Description
            };
            todayDescription.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedExportPeriod.Key",
                converter: GetConverter("IsEqualTo"),
                converterParameter: ExportPeriod.Today));
            periodLayout.Children.Add(todayDescription);
            var dateRangeDescription = new Label {
                Style = (Style)FindStaticResource("FieldHelpStyle")
            };
            dateRangeDescription.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedExportPeriod.Key",
                converter: GetConverter("IsNotEqualTo"),
                converterParameter: ExportPeriod.Today));
            var dateRangeBinding = new MultiBinding {
                StringFormat = LocalizedText.ExportPage_Date_Range_Description
            };
            dateRangeBinding.Bindings.Add(new Binding("From", converter: GetConverter("ToLocalTime"), converterParameter: "{0:M}"));
            dateRangeBinding.Bindings.Add(new Binding("To", converter: GetConverter("ToLocalTime"), converterParameter: "{0:M}"));
            dateRangeDescription.SetBinding(Label.TextProperty, dateRangeBinding);
            periodLayout.Children.Add(dateRangeDescription);
            fieldsLayout.Children.Add(periodLayout);

            // Screenshots
            var screenshotsToggle = new SettingsToggleButton();
            screenshotsToggle.SetBinding(SettingsToggleButton.IsToggledProperty, new Binding("IsExportScreenshotsEnabled", BindingMode.TwoWay));
            screenshotsToggle.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsExporting", converter: GetConverter("Invert")));
            screenshotsToggle.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaService.ScreenshotCount", converter: GetConverter("IsNotNull")));
            screenshotsToggle.SetValue(SettingsToggleButton.PromptProperty, LocalizedText.ExportPage_Screenshots);
            screenshotsToggle.SetValue(SettingsToggleButton.OnTextProperty, LocalizedText.ExportPage_Screenshots_OnText);
            screenshotsToggle.SetValue(SettingsToggleButton.OffTextProperty, LocalizedText.ExportPage_Screenshots_OffText);
            screenshotsToggle.SetBinding(SettingsToggleButton.OnDescriptionProperty, new Binding("MediaService.ScreenshotCount",
                stringFormat: LocalizedText.ExportPage_Screenshots_OnDescription));
            screenshotsToggle.SetValue(SettingsToggleButton.OffDescriptionProperty, LocalizedText.ExportPage_Screenshots_OffDescription);
            fieldsLayout.Children.Add(screenshotsToggle);

            // Storage device
            var storageLayout = new StackLayout();
            var storageTitle = new Label {
                Style = (Style)FindStaticResource("SettingsPage_FieldTitleStyle"),
                Text = LocalizedText.ExportPage_StorageDevice
            };
            storageLayout.Children.Add(storageTitle);
            var storageListBox = new ListBox();
            storageListBox.SetBinding(ListBox.SelectedItemProperty, new Binding("SelectedStorageDevice"));
            storageListBox.SetBinding(ListBox.ItemsSourceProperty, new Binding("RemovableStorageDevices"));
            storageListBox.SetValue(ListBox.DisplayMemberPathProperty, "DisplayName");
            storageListBox.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsExporting", converter: GetConverter("Invert")));
            storageLayout.Children.Add(storageListBox);
            var storageEmptyLabel = new Label {
                Style = (Style)FindStaticResource("FieldHelpStyle"),
                Text = LocalizedText.ExportPage_StorageDevice_Empty
            };
            storageEmptyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RemovableStorageDevices", converter: GetConverter("IsNullOrEmpty")));
            storageLayout.Children.Add(storageEmptyLabel);
            fieldsLayout.Children.Add(storageLayout);

            scrollView.Content = fieldsLayout;
            contentGrid.Children.Add(scrollView);

            // Footer
            var footerLayout = new StackLayout();
            Grid.SetRow(footerLayout, 1);
            var exportWarning = new Label {
                Style = (Style)FindStaticResource("FieldHelpStyle"),
                Text = LocalizedText.ExportPage_ExportWarning
            };
            exportWarning.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExporting"));
            footerLayout.Children.Add(exportWarning);

            var progressGrid = new Grid();
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var progressBar = new ProgressBar();
            Grid.SetColumn(progressBar, 0);
            progressBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExporting"));
            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("ExportProgress"));
            progressGrid.Children.Add(progressBar);

            var progressTextGrid = new Grid {
                BackgroundColor = new Color(1, 1, 1, 0.8196078538894653),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(8),
                Padding = new Thickness(16, 0)
            };
            Grid.SetColumn(progressTextGrid, 0);
            progressTextGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExporting"));
            var progressLabel = new Label {
                Style = (Style)FindStaticResource("DisplayValueStyle"),
                FontSize = (double)FindStaticResource("FontSizeS"),
                VerticalOptions = LayoutOptions.Center
            };
            progressLabel.SetBinding(Label.TextProperty, new Binding("ExportProgress",
                converter: GetConverter("StringFormat"),
                converterParameter: "{0:P2}"));
            progressTextGrid.Children.Add(progressLabel);
            var progressWidthLabel = new Label {
                Style = (Style)FindStaticResource("DisplayValueStyle"),
                FontSize = (double)FindStaticResource("FontSizeS"),
                VerticalOptions = LayoutOptions.Center,
                Text = "100.00%",
                Opacity = 0
            };
            progressTextGrid.Children.Add(progressWidthLabel);
            progressGrid.Children.Add(progressTextGrid);

            var cancelButton = new CustomButton();
            Grid.SetColumn(cancelButton, 1);
            cancelButton.Style = (Style)FindStaticResource("CancelButton");
            cancelButton.Tapped += this.CancelBtn_Tapped;
            cancelButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExporting"));
            progressGrid.Children.Add(cancelButton);
            footerLayout.Children.Add(progressGrid);

            var exportButton = new CustomButton();
            exportButton.SetValue(CustomButton.TextProperty, LocalizedText.ExportPage_ExportButton);
            exportButton.SetValue(CustomContentButton.ClassProperty, ButtonClass.Primary);
            exportButton.Tapped += this.ExportBtn_Tapped;
            exportButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExporting", converter: GetConverter("Invert")));
            var loadingTrigger = new DataTrigger(typeof(CustomButton)) {
                Value = "True",
                Binding = new Binding("MediaService.IsLoading")
            };
            loadingTrigger.Setters.Add(new Setter {
                Property = CustomButton.TextProperty,
                Value = new Binding(Binding.SelfPath, stringFormat: "{0}...", source: LocalizedText.Spinner_LoadingMonitoringPageRows)
            });
            exportButton.Triggers.Add(loadingTrigger);
            var exportEnabledBinding = new MultiBinding {
                Converter = (IMultiValueConverter)FindStaticResource("And")
            };
            exportEnabledBinding.Bindings.Add(new Binding("SelectedStorageDevice", converter: GetConverter("IsNotNull")));
            exportEnabledBinding.Bindings.Add(new Binding("IsExporting", converter: GetConverter("Invert")));
            exportEnabledBinding.Bindings.Add(new Binding("MediaService.IsLoading", converter: GetConverter("Invert")));
            exportButton.SetBinding(VisualElement.IsEnabledProperty, exportEnabledBinding);
            footerLayout.Children.Add(exportButton);

            contentGrid.Children.Add(footerLayout);
            rootGrid.Children.Add(contentGrid);
            this.SetValue(ContentView.ContentProperty, rootGrid);
        }

        private IValueConverter GetConverter(string key) {
            return (IValueConverter)FindStaticResource(key);
        }

        private object FindStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
