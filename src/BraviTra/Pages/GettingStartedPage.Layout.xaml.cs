/*
 * Builds the getting-started page's view tree in code, showing or hiding URL entries and help text
 * by connection mode, and enabling Next only while CanContinue holds and no URL validation runs.
 */
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Core.ViewModels.Configuration;
using BraviTra.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages;

public partial class GettingStartedPage : ContentPage
{
    private GettingStartedPage Self;
    private CustomButton PreviousButton;
    private CustomButton NextButton;
    private Label ErrorMessage;
    private Label VersionLabel;

    private static T FindResource<T>(string key) => (T)Application.Current.Resources[key];

    /// <summary>
    /// Passes the selected mode's key and the given mode to the named converter, so each element's
    /// visibility follows one mode.
    /// </summary>
    private static Binding ConnectionModeBinding(string converterKey, ConnectionMode mode) =>
        new Binding("SelectedConnectionMode.Key", converter: FindResource<IValueConverter>(converterKey), converterParameter: mode);

    private void InitializeComponent()
    {
        Self = this;
        Style = FindResource<Style>("ContentPageStyle");

        var titleLabel = new Label
        {
            Text = LocalizedText.GettingStartedPage_Title,
            Style = FindResource<Style>("PageHeader")
        };

        var welcomeLabel = new Label
        {
            Text = LocalizedText.GettingStartedPage_WelcomeMessage,
            Style = FindResource<Style>("Paragraph")
        };
        welcomeLabel.SetBinding(VisualElement.IsVisibleProperty, ConnectionModeBinding("IsNotEqualTo", ConnectionMode.OfflineSync));

        var welcomeOfflineSyncLabel = new Label
        {
            Text = LocalizedText.GettingStartedPage_WelcomeMessageOfflineSync,
            Style = FindResource<Style>("Paragraph")
        };
        welcomeOfflineSyncLabel.SetBinding(VisualElement.IsVisibleProperty, ConnectionModeBinding("IsEqualTo", ConnectionMode.OfflineSync));

        var serverUrlEntry = new Entry
        {
            Style = FindResource<Style>("PageTextInput"),
            Keyboard = Keyboard.Url
        };
        serverUrlEntry.SetBinding(Entry.TextProperty, new Binding("ServerUrl"));
        serverUrlEntry.Completed += NextButton_Click;
        serverUrlEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelfHostEnabled", converter: FindResource<IValueConverter>("Invert")));

        var selfHostUrlEntry = new Entry
        {
            Text = "https://localhost:4568/",
            Style = FindResource<Style>("PageTextInput"),
            IsEnabled = false
        };
        selfHostUrlEntry.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = FindResource<IMultiValueConverter>("And"),
            Bindings =
            {
                ConnectionModeBinding("IsEqualTo", ConnectionMode.SelfHost),
                new Binding("IsSelfHostEnabled")
            }
        });

        var hostServerUrlEntry = new Entry
        {
            Style = FindResource<Style>("PageTextInput"),
            Keyboard = Keyboard.Url
        };
        hostServerUrlEntry.SetBinding(Entry.TextProperty, new Binding("HostServerUrl"));
        hostServerUrlEntry.Completed += NextButton_Click;
        hostServerUrlEntry.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = FindResource<IMultiValueConverter>("And"),
            Bindings =
            {
                ConnectionModeBinding("IsEqualTo", ConnectionMode.OfflineSync),
                new Binding("IsSelfHostEnabled")
            }
        });

        var connectionModeGrid = new Grid();
        connectionModeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelfHostingSupported", source: AppState.Instance));
        connectionModeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        connectionModeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var connectionModeLabel = new Label
        {
            Style = FindResource<Style>("SettingsPage_FieldTitleStyle"),
            Text = LocalizedText.GettingStartedPage_ConnectionMode
        };
        Grid.SetColumn(connectionModeLabel, 0);
        connectionModeGrid.Children.Add(connectionModeLabel);

        var connectionModeListBox = new ListBox();
        Grid.SetColumn(connectionModeListBox, 1);
        connectionModeListBox.SetBinding(ListBox.SelectedItemProperty, new Binding("SelectedConnectionMode", BindingMode.TwoWay));
        connectionModeListBox.SetValue(ListBox.ItemsSourceProperty, SetupViewModel.CONNECTION_MODE_OPTIONS);
        connectionModeListBox.SetValue(ListBox.DisplayMemberPathProperty, "Value");
        connectionModeListBox.SetValue(ListBox.OrientationProperty, StackOrientation.Horizontal);
        connectionModeListBox.SelectedItemChanged += ConnectionModeListBox_SelectedItemChanged;
        connectionModeGrid.Children.Add(connectionModeListBox);

        var directHelpLabel = new Label
        {
            Style = FindResource<Style>("FieldHelpStyle"),
            Text = LocalizedText.GettingStartedPage_Direct
        };
        directHelpLabel.SetBinding(VisualElement.IsVisibleProperty, ConnectionModeBinding("IsEqualTo", ConnectionMode.Direct));

        var selfHostHelpLabel = new Label
        {
            Style = FindResource<Style>("FieldHelpStyle"),
            Text = LocalizedText.GettingStartedPage_SelfHost
        };
        selfHostHelpLabel.SetBinding(VisualElement.IsVisibleProperty, ConnectionModeBinding("IsEqualTo", ConnectionMode.SelfHost));

        var offlineSyncHelpLabel = new Label
        {
            Style = FindResource<Style>("FieldHelpStyle"),
            Text = LocalizedText.GettingStartedPage_OfflineSync
        };
        offlineSyncHelpLabel.SetBinding(VisualElement.IsVisibleProperty, ConnectionModeBinding("IsEqualTo", ConnectionMode.OfflineSync));

        var setupLayout = new StackLayout();
        setupLayout.Children.Add(welcomeLabel);
        setupLayout.Children.Add(welcomeOfflineSyncLabel);
        setupLayout.Children.Add(serverUrlEntry);
        setupLayout.Children.Add(selfHostUrlEntry);
        setupLayout.Children.Add(hostServerUrlEntry);
        setupLayout.Children.Add(connectionModeGrid);
        setupLayout.Children.Add(directHelpLabel);
        setupLayout.Children.Add(selfHostHelpLabel);
        setupLayout.Children.Add(offlineSyncHelpLabel);

        var cancelButton = new CustomButton
        {
            HorizontalOptions = LayoutOptions.End,
            Style = FindResource<Style>("CancelButton")
        };
        cancelButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsValidatingServerUrl"));
        cancelButton.Tapped += CancelButton_Tapped;

        var navigationGrid = new Grid();
        navigationGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsValidatingServerUrl", converter: FindResource<IValueConverter>("Invert")));
        navigationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        navigationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        PreviousButton = new CustomButton
        {
            Style = FindResource<Style>("PreviousButton")
        };
        Grid.SetColumn(PreviousButton, 0);
        PreviousButton.Tapped += PreviousButton_Click;
        navigationGrid.Children.Add(PreviousButton);

        NextButton = new CustomButton
        {
            Style = FindResource<Style>("NextButton")
        };
        Grid.SetColumn(NextButton, 1);
        NextButton.Tapped += NextButton_Click;
        NextButton.SetBinding(VisualElement.IsEnabledProperty, new MultiBinding
        {
            Converter = FindResource<IMultiValueConverter>("And"),
            Bindings =
            {
                new Binding("CanContinue", source: this),
                new Binding("IsValidatingServerUrl", converter: FindResource<IValueConverter>("Invert"))
            }
        });
        navigationGrid.Children.Add(NextButton);

        var validatingIndicator = new ActivityIndicator();
        validatingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsValidatingServerUrl"));
        validatingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsValidatingServerUrl"));

        ErrorMessage = new Label
        {
            Style = FindResource<Style>("ErrorMessage")
        };

        var errorBorder = new Frame
        {
            Style = FindResource<Style>("ErrorBorder"),
            Content = ErrorMessage
        };
        errorBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: FindResource<IValueConverter>("IsNotNullOrEmpty"), source: ErrorMessage));

        VersionLabel = new Label
        {
            Style = FindResource<Style>("VersionStyle"),
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        VersionLabel.SetBinding(Label.TextProperty, new Binding("ApplicationNameAndVersion"));

        var pageContainer = new StackLayout
        {
            Style = FindResource<Style>("PageContainer")
        };
        pageContainer.Children.Add(titleLabel);
        pageContainer.Children.Add(setupLayout);
        pageContainer.Children.Add(cancelButton);
        pageContainer.Children.Add(navigationGrid);
        pageContainer.Children.Add(validatingIndicator);
        pageContainer.Children.Add(errorBorder);
        pageContainer.Children.Add(VersionLabel);

        var scrollView = new CustomScrollView
        {
            Style = FindResource<Style>("PageScrollViewer"),
            Content = pageContainer
        };

        Content = new ContentView
        {
            Style = FindResource<Style>("ContentViewStyle"),
            Content = scrollView
        };
    }
}
