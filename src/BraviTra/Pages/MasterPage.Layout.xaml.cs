/*
 * Builds the master page's view tree in code: a detail container above a status bar, a black input
 * layer that is transparent to touches while the menu is closed, and a hidden menu scroll view on
 * top. Menu items bind their selected state to the detail page's Name, and the session buttons
 * follow the detail view model's stopwatch state.
 */
using System;
using System.Collections.Concurrent;
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Effects;
using BraviTra.Pages.DetailPages;
using BraviTra.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = BraviTra.Controls.MenuItem;

namespace BraviTra.Pages
{
    public partial class MasterPage : ContentPage
    {
        /// <summary>
        /// Start is shown through the Invert converter, while Stop and Reset bind this path
        /// directly.
        /// </summary>
        private const string SessionRunningPath = "Detail.PageViewModel.ProximitySession.SessionStopwatch.IsRunning";

        private MasterPage Self;
        private ContentView Container;
        private ContentView PageInput;
        private CustomScrollView Menu;

        private void InitializeComponent()
        {
            Self = this;
            Resources = new ResourceDictionary
            {
                {
                    "MainMenuItemStyle", new Style(typeof(MenuItem))
                    {
                        Setters =
                        {
                            new Setter { Property = MenuItem.TextColorProperty, Value = Color.White },
                            new Setter { Property = MenuItem.BackgroundHoverColorProperty, Value = Color.FromHex("#20000000") },
                            new Setter { Property = MenuItem.TextHoverColorProperty, Value = Color.White }
                        }
                    }
                }
            };
            Style = (Style)StaticResource("ContentPageStyle");
            BackgroundColor = (Color)StaticResource("BackgroundColor-Default");

            var lifecycleEffect = new ViewLifecycleEffect();
            lifecycleEffect.Loaded += MasterPage_OnLoaded;
            lifecycleEffect.Unloaded += MasterPage_OnUnloaded;
            Effects.Add(lifecycleEffect);

            Container = new ContentView();
            Grid.SetRow(Container, 0);
            var statusBar = new StatusBar();
            Grid.SetRow(statusBar, 1);
            var pageGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { Container, statusBar }
            };

            PageInput = new ContentView { BackgroundColor = Color.Black, Opacity = 0, IsVisible = false };
            PageInput.SetBinding(VisualElement.InputTransparentProperty,
                new Binding("IsMenuOpen", converter: (IValueConverter)StaticResource("Invert"), source: this));
            if (Device.RuntimePlatform == Device.iOS)
            {
                var hideMenuTap = new TapGestureRecognizer();
                hideMenuTap.Tapped += HideMenuButton_Tapped;
                PageInput.GestureRecognizers.Add(hideMenuTap);
            }
            if (Device.RuntimePlatform == Device.UWP || Device.RuntimePlatform == Device.WPF)
            {
                var hideMenuTouch = new TouchEffect();
                hideMenuTouch.Clicked += HideMenuButton_Tapped;
                PageInput.Effects.Add(hideMenuTouch);
            }

            var electronicIssueReturnItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_ElectronicIssueReturn, "exchange", ElectronicIssueReturnButton_Tapped);
            electronicIssueReturnItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("ElectronicIssueReturnPage"));
            electronicIssueReturnItem.IsVisible = ElectronicIssueReturnPage.IsIssueReturnSupported;

            var manualIssueReturnItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_ManualIssueReturn, "exchange", ManualIssueReturnButton_Tapped);
            manualIssueReturnItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("ManualIssueReturnPage"));
            manualIssueReturnItem.IsVisible = ManualIssueReturnPage.IsIssueReturnSupported;

            var teamItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_Team, "users", TeamButton_Tapped);
            teamItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("TeamPage"));
            teamItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTelemetryEnabled", source: AppState.Instance));

            var proximityItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_Proximity, "universal-access", ProximityButton_Tapped);
            proximityItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("ProximityPage"));
            proximityItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTelemetryEnabled", source: AppState.Instance));

            var exportItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_Export, "export", ExportButton_Tapped);
            exportItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("ExportPage"));

            var adminItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_Admin, "toolbox", AdminButton_Tapped);
            adminItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("AdminPage"));

            var settingsItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_Settings, "cog", SettingsButton_Tapped);
            settingsItem.SetBinding(MenuItem.IsSelectedProperty, DetailPageBinding("SettingsPage"));

            var sessionLayout = new StackLayout
            {
                BackgroundColor = (Color)StaticResource("InfoButtonColor"),
                VerticalOptions = LayoutOptions.End
            };
            sessionLayout.SetBinding(VisualElement.IsVisibleProperty, DetailPageBinding("ProximityPage"));

            var startSessionItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_StartSession, "play", StartSessionButton_Tapped);
            startSessionItem.VerticalOptions = LayoutOptions.End;
            startSessionItem.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(SessionRunningPath, converter: (IValueConverter)StaticResource("Invert"), source: this));
            sessionLayout.Children.Add(startSessionItem);

            var stopSessionItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_StopSession, "stop", StopSessionButton_Tapped);
            stopSessionItem.VerticalOptions = LayoutOptions.End;
            stopSessionItem.SetBinding(VisualElement.IsVisibleProperty, new Binding(SessionRunningPath, source: this));
            sessionLayout.Children.Add(stopSessionItem);

            var resetSessionItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_ResetSession, "undo", ResetSessionButton_Tapped);
            resetSessionItem.VerticalOptions = LayoutOptions.End;
            resetSessionItem.SetBinding(VisualElement.IsVisibleProperty, new Binding(SessionRunningPath, source: this));
            sessionLayout.Children.Add(resetSessionItem);

            var hideMenuItem = CreateMenuItem(BraviTra.Resources.LocalizedText.MasterPage_Menu_HideMenu, "bars", HideMenuButton_Tapped);
            hideMenuItem.VerticalOptions = LayoutOptions.End;

            var bottomLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { sessionLayout, hideMenuItem }
            };

            var menuLayout = new StackLayout
            {
                Spacing = 1,
                Children =
                {
                    electronicIssueReturnItem,
                    manualIssueReturnItem,
                    teamItem,
                    proximityItem,
                    exportItem,
                    adminItem,
                    settingsItem,
                    bottomLayout
                }
            };

            Menu = new CustomScrollView();
            Menu.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBrandColor");
            Menu.Style = (Style)StaticResource("MenuStyle");
            Menu.IsVisible = false;
            Menu.SetBinding(VisualElement.TranslationXProperty,
                new Binding(".", BindingMode.OneTime, (IValueConverter)StaticResource("Math"), "-x", source: StaticResource("MenuWidthRequest")));
            Menu.Content = menuLayout;

            Content = new ContentView
            {
                Style = (Style)StaticResource("ContentViewStyle"),
                Content = new Grid { Children = { pageGrid, PageInput, Menu } }
            };
        }

        /// <summary>
        /// Page-level keys such as MainMenuItemStyle are checked before application-wide resources.
        /// </summary>
        private object StaticResource(string key) =>
            Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        private MenuItem CreateMenuItem(string text, string iconKey, EventHandler tapped)
        {
            var item = new MenuItem();
            item.SetValue(MenuItem.TextProperty, text);
            item.Icon = (string)StaticResource(iconKey);
            item.Style = (Style)StaticResource("MainMenuItemStyle");
            item.Tapped += tapped;
            return item;
        }

        /// <summary>
        /// Passes pageName as the converter parameter, so "IsEqualTo" compares it with the current
        /// detail page's Name.
        /// </summary>
        private Binding DetailPageBinding(string pageName) =>
            new Binding("Detail.Name", BindingMode.OneWay, (IValueConverter)StaticResource("IsEqualTo"), pageName, source: this);

    }
}
