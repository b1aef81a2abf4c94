/*
 * Builds the settings page's visual tree in code: a left menu, a one-unit separator, and a content
 * area holding the selected settings page above two warning banners. Menu items and the page host
 * both read SelectedPageName from the binding context, so changing that one value highlights an
 * item and swaps in the matching page.
 */
using System;
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Core.Models.Settings;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Pages.DetailPages.SettingsPages;
using BraviTra.Resources;
using BraviTra.Telemetry;
using BraviTra.ViewModels;
using Xamarin.Forms;
using MenuItem = BraviTra.Controls.MenuItem;

namespace BraviTra.Pages.DetailPages
{
    public partial class SettingsPage : DetailPage
    {
        private SettingsPage Self;
        private Label VersionLabel;
        private CustomScrollView Menu;

        /// <summary>
        /// Resources is set first because every FindStaticResource call below, including those in
        /// CreateMenuItem, reads it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.SetAndLoadSource(
                new Uri("SettingsPages/SettingsResources.xaml;assembly=BraviTra", UriKind.RelativeOrAbsolute),
                "Pages/DetailPages/SettingsPages/SettingsResources.xaml",
                typeof(SettingsPage).Assembly,
                null);
            Resources = resources;

            Self = this;

            // Menu on the left
            var menuItems = new StackLayout { Spacing = 1 };

            menuItems.Children.Add(CreateMenuItem("cog", "GeneralSettingsPage",
                LocalizedText.SettingsPage_MenuItem_General, GeneralButton_Tapped));

            var epdReaderItem = CreateMenuItem("sign-in", "EpdReaderSettingsPage",
                LocalizedText.SettingsPage_MenuItem_EpdReader, EpdReaderButton_Tapped);
            epdReaderItem.SetValue(MenuItem.IconRotateProperty, 90d);
            epdReaderItem.IsVisible = ElectronicIssueReturnPage.IsIssueReturnSupported;
            menuItems.Children.Add(epdReaderItem);

            var telemetryReceiverItem = CreateMenuItem("telemetry", "TelemetryReceiverSettingsPage",
                LocalizedText.SettingsPage_MenuItem_TelemetryReceiver, TelemetryReceiverButton_Tapped);
            telemetryReceiverItem.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsTelemetryEnabled", source: AppState.Instance));
            menuItems.Children.Add(telemetryReceiverItem);

            var displayItem = CreateMenuItem("tv", "DisplaySettingsPage",
                LocalizedText.SettingsPage_MenuItem_Display, DisplayButton_Tapped);
            displayItem.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsTelemetryEnabled", source: AppState.Instance));
            menuItems.Children.Add(displayItem);

            menuItems.Children.Add(CreateMenuItem("lock", "SecuritySettingsPage",
                LocalizedText.SettingsPage_MenuItem_Security, SecurityButton_Tapped));

            menuItems.Children.Add(CreateMenuItem("bug", "DiagnosticsSettingsPage",
                LocalizedText.SettingsPage_MenuItem_Diagnostics, DiagnosticsButton_Tapped));

            VersionLabel = new Label
            {
                Style = (Style)FindStaticResource("VersionStyle"),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            VersionLabel.SetBinding(Label.TextProperty, new Binding("ApplicationNameAndVersion"));
            menuItems.Children.Add(VersionLabel);

            Menu = new CustomScrollView
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindStaticResource("MenuStyle"),
                MinimumWidthRequest = (double)FindStaticResource("MenuWidthRequest"),
                Content = menuItems
            };

            // Separator
            var separator = new ContentView
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 1d,
                BackgroundColor = Color.FromRgb(167, 167, 167)
            };

            // Selected settings page
            var pageHost = new ContentView();
            Grid.SetRow(pageHost, 1);
            Grid.SetColumn(pageHost, 1);
            pageHost.Triggers.Add(CreatePageTrigger("GeneralSettingsPage", typeof(GeneralSettingsPage)));
            pageHost.Triggers.Add(CreatePageTrigger("EpdReaderSettingsPage", typeof(EpdReaderSettingsPage)));
            pageHost.Triggers.Add(CreatePageTrigger("TelemetryReceiverSettingsPage", typeof(TelemetryReceiverSettingsPage)));
            pageHost.Triggers.Add(CreatePageTrigger("DisplaySettingsPage", typeof(DisplaySettingsPage)));
            pageHost.Triggers.Add(CreatePageTrigger("SecuritySettingsPage", typeof(SecuritySettingsPage)));
            pageHost.Triggers.Add(CreatePageTrigger("DiagnosticsSettingsPage", typeof(DiagnosticsSettingsPage)));

            var pageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(24) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(24) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(32) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(32) }
                }
            };
            pageGrid.Children.Add(pageHost);

            var pageScrollView = new CustomScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = pageGrid
            };

            // Port conflict warning
            var portConflictIcon = new Label
            {
                Text = (string)FindStaticResource("exclamation-circle"),
                Style = (Style)FindStaticResource("fa-XXS")
            };
            portConflictIcon.SetDynamicResource(Label.TextColorProperty, "TextColor-Warning");

            var portConflictText = new Label
            {
                Text = LocalizedText.BasicSettingsWindow_PortConflict_Warning,
                FontSize = (double)FindStaticResource("FontSizeXXS"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            portConflictText.SetDynamicResource(Label.TextColorProperty, "TextColor-Warning");

            var portConflictBanner = new ContentView
            {
                VerticalOptions = LayoutOptions.End,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(4d),
                    Children = { portConflictIcon, portConflictText }
                }
            };
            portConflictBanner.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor-Warning");
            portConflictBanner.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPortConflictDetected"));

            // Settings sync warning
            var settingsSyncIcon = new Label
            {
                Text = (string)FindStaticResource("exclamation-circle"),
                Style = (Style)FindStaticResource("fa-XXS"),
                TextColor = Color.White
            };

            var settingsSyncText = new Label
            {
                Text = LocalizedText.BasicSettingsWindow_SettingsSync_Enabled_Warning,
                TextColor = Color.White,
                FontSize = (double)FindStaticResource("FontSizeXXS"),
                HorizontalTextAlignment = TextAlignment.Center
            };

            var settingsSyncBanner = new ContentView
            {
                VerticalOptions = LayoutOptions.End,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(4d),
                    Children = { settingsSyncIcon, settingsSyncText }
                }
            };
            settingsSyncBanner.SetDynamicResource(VisualElement.BackgroundColorProperty, "InfoButtonColor");
            settingsSyncBanner.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsSettingsSyncEnabled", source: global::BraviTra.Core.Settings.Instance));

            var contentArea = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0d,
                Children = { pageScrollView, portConflictBanner, settingsSyncBanner }
            };

            Content = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                Children = { Menu, separator, contentArea }
            };
        }

        private MenuItem CreateMenuItem(string iconKey, string pageName, string text, EventHandler tapped)
        {
            var item = new MenuItem
            {
                Icon = (string)FindStaticResource(iconKey)
            };
            // The binding is one-way and hands pageName to the converter as its parameter for
            // comparison with SelectedPageName.
            item.SetBinding(MenuItem.IsSelectedProperty, new Binding(
                "SelectedPageName",
                BindingMode.OneWay,
                (IValueConverter)FindStaticResource("IsEqualTo"),
                pageName));
            item.Style = (Style)FindStaticResource("SettingsMenuItemStyle");
            item.Tapped += tapped;
            item.SetValue(MenuItem.TextProperty, text);
            return item;
        }

        private static DataTrigger CreatePageTrigger(string pageName, Type pageType)
        {
            // When SelectedPageName equals pageName, the setter gives the host a ControlTemplate
            // built from pageType.
            var trigger = new DataTrigger(typeof(ContentView))
            {
                Binding = new Binding("SelectedPageName"),
                Value = pageName
            };
            trigger.Setters.Add(new Setter
            {
                Property = TemplatedView.ControlTemplateProperty,
                Value = new ControlTemplate(pageType)
            });
            return trigger;
        }

        private object FindStaticResource(string key)
        {
            // The page's own dictionary wins; otherwise the application dictionary's indexer is
            // used, which throws for a missing key.
            if (Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
