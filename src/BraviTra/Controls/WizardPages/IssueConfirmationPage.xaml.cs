/*
 * Builds the issue-confirmation wizard page in code: a header chosen by asset count, a grid of
 * user, zone, activity and asset rows, an asset photo, a warnings panel and an issue button.
 * Localized texts come from markup extensions run through a hand-built XAML service provider, and
 * style keys are looked up in page resources before application ones.
 */
using System;
using System.Reflection;
using BraviTra.MarkupExtensions;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace BraviTra.Controls.WizardPages;

public partial class IssueConfirmationPage : IssueReturnWizardPage
{
    /// <summary>
    /// Page resources are set before any label asks for ConfirmationPageValueStyle, because
    /// GetStaticResource looks there first. With Asset set and 1 asset, the single-asset header
    /// shows; with 3 assets, the multiple-assets header shows. The asset row shows the single name
    /// when Assets.Count is 0 and the list otherwise.
    /// </summary>
    private void InitializeComponent()
    {
        var assetPhoto = new Image();

        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("Self", this);
        if (StyleId == null)
        {
            StyleId = "Self";
        }
        nameScope.RegisterName("AssetPhoto", assetPhoto);
        if (assetPhoto.StyleId == null)
        {
            assetPhoto.StyleId = "AssetPhoto";
        }
        Self = this;
        AssetPhoto = assetPhoto;

        var resources = new ResourceDictionary();
        Resources = resources;
        var valueStyle = new Style(typeof(Label))
        {
            BasedOn = (Style)GetStaticResource("WizardFieldTitleStyle")
        };
        valueStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
        resources.Add("ConfirmationPageValueStyle", valueStyle);
        Resources = resources;

        var rootLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 8d,
            Margin = new Thickness(8d)
        };

        var jumbotron = new Frame
        {
            Style = (Style)GetStaticResource("Jumbotron"),
            Margin = new Thickness(8d, 30d)
        };

        var contentLayout = new StackLayout { Spacing = 16d };

        var singleAssetHeader = new Label { Style = (Style)GetStaticResource("WizardPageHeader") };
        singleAssetHeader.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("And"),
            Bindings =
            {
                new Binding("IssueViewModel.Asset") { Converter = (IValueConverter)GetStaticResource("IsNotNull") },
                new Binding("IssueViewModel.Assets.Count") { Converter = (IValueConverter)GetStaticResource("IsLessThan"), ConverterParameter = "2" }
            }
        });
        var assetFullNameMessage = new CustomResourceBinding2 { Member = "sharedbravitraresources:LocalizedText.IssueConfirmationPage_AssetFullName_Message" };
        singleAssetHeader.SetBinding(Label.TextProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("StringFormatMulti"),
            Bindings =
            {
                new Binding("CustomResources")
                {
                    Source = CustomResourceManager.Instance,
                    Converter = (IValueConverter)GetStaticResource("CustomResource"),
                    ConverterParameter = ((IMarkupExtension)assetFullNameMessage).ProvideValue(
                        CreateResourceServiceProvider(singleAssetHeader, typeof(BindingExtension).GetRuntimeProperty("ConverterParameter")))
                },
                new Binding("IssueViewModel.Asset.FullName")
            }
        });
        contentLayout.Children.Add(singleAssetHeader);

        var multipleAssetsHeader = new Label { Style = (Style)GetStaticResource("WizardPageHeader") };
        multipleAssetsHeader.SetBinding(Label.TextProperty, ResourceText("sharedbravitraresources:LocalizedText.IssueConfirmationPage_MultipleAssets_Message", multipleAssetsHeader, Label.TextProperty));
        multipleAssetsHeader.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)GetStaticResource("And"),
            Bindings =
            {
                new Binding("IssueViewModel.Asset") { Converter = (IValueConverter)GetStaticResource("IsNotNull") },
                new Binding("IssueViewModel.Assets.Count") { Converter = (IValueConverter)GetStaticResource("IsGreaterThanOrEqualTo"), ConverterParameter = "2" }
            }
        });
        contentLayout.Children.Add(multipleAssetsHeader);

        var detailsLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 16d
        };

        var fieldsGrid = new Grid { ColumnSpacing = 16d };
        fieldsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        fieldsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        AddField(fieldsGrid, 0, "sharedbravitraresources:LocalizedText.IssueConfirmationPage_User", "IssueViewModel.User", "IssueViewModel.User.FullName");
        AddField(fieldsGrid, 1, "sharedbravitraresources:LocalizedText.IssueConfirmationPage_Zone", "IssueViewModel.Zone", "IssueViewModel.Zone.Name");
        AddField(fieldsGrid, 2, "sharedbravitraresources:LocalizedText.IssueConfirmationPage_Activity", "IssueViewModel.Activity", "IssueViewModel.Activity.Name");

        var assetTitle = new Label { Style = (Style)GetStaticResource("WizardFieldTitleStyle") };
        Grid.SetColumn(assetTitle, 0);
        Grid.SetRow(assetTitle, 3);
        assetTitle.SetBinding(Label.TextProperty, ResourceText("sharedbravitraresources:LocalizedText.IssueConfirmationPage_Asset", assetTitle, Label.TextProperty));
        fieldsGrid.Children.Add(assetTitle);

        var assetValue = new Label { Style = (Style)GetStaticResource("ConfirmationPageValueStyle") };
        Grid.SetColumn(assetValue, 1);
        Grid.SetRow(assetValue, 3);
        assetValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IssueViewModel.Assets.Count")
        {
            Converter = (IValueConverter)GetStaticResource("IsEqualTo"),
            ConverterParameter = "0"
        });
        assetValue.SetBinding(Label.TextProperty, new Binding("IssueViewModel.Asset.FullName"));
        fieldsGrid.Children.Add(assetValue);

        var assetsList = new ItemsControl
        {
            IsEnabled = false,
            InputTransparent = true,
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetColumn(assetsList, 1);
        Grid.SetRow(assetsList, 3);
        assetsList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("IssueViewModel.Assets"));
        assetsList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IssueViewModel.Assets.Count")
        {
            Converter = (IValueConverter)GetStaticResource("IsNotEqualTo"),
            ConverterParameter = "0"
        });
        var assetTemplate = new DataTemplate();
        var assetTemplateLoader = new AssetRowTemplate
        {
            parentValues = new object[] { assetTemplate, assetsList, fieldsGrid, detailsLayout, contentLayout, jumbotron, rootLayout, this },
            root = this
        };
        ((IDataTemplate)assetTemplate).LoadTemplate = assetTemplateLoader.LoadDataTemplate;
        assetsList.SetValue(ItemsControl.ItemTemplateProperty, assetTemplate);
        fieldsGrid.Children.Add(assetsList);

        detailsLayout.Children.Add(fieldsGrid);

        var photoFrame = new Frame { HorizontalOptions = LayoutOptions.Center };
        photoFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Source")
        {
            Source = assetPhoto,
            Converter = (IValueConverter)GetStaticResource("IsNotNullOrEmpty")
        });
        assetPhoto.HorizontalOptions = LayoutOptions.Center;
        assetPhoto.Aspect = Aspect.AspectFit;
        assetPhoto.HeightRequest = 200d;
        photoFrame.Content = assetPhoto;
        detailsLayout.Children.Add(photoFrame);

        contentLayout.Children.Add(detailsLayout);

        var warningsFrame = new Frame
        {
            CornerRadius = 8f,
            Style = (Style)GetStaticResource("Alert-Warning")
        };
        warningsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IssueViewModel.Warnings")
        {
            Converter = (IValueConverter)GetStaticResource("IsNotNullOrEmpty")
        });
        var warningsLayout = new StackLayout();
        var warningsList = new IssueReturnWarningsListView();
        Grid.SetRow(warningsList, 1);
        warningsList.SetBinding(IssueReturnWarningsListView.ItemsSourceProperty, new Binding("IssueViewModel.Warnings"));
        warningsList.SetDynamicResource(IssueReturnWarningsListView.TextColorProperty, "TextColor-Warning");
        warningsLayout.Children.Add(warningsList);
        warningsFrame.Content = warningsLayout;
        contentLayout.Children.Add(warningsFrame);

        jumbotron.Content = contentLayout;
        rootLayout.Children.Add(jumbotron);

        var nextButton = new CustomButton
        {
            Style = (Style)GetStaticResource("NextButton"),
            HorizontalOptions = LayoutOptions.Fill
        };
        nextButton.SetBinding(CustomButton.TextProperty, ResourceText("sharedbravitraresources:LocalizedText.IssueConfirmationPage_Issue", nextButton, CustomButton.TextProperty));
        nextButton.Tapped += NextButton_Tapped;
        rootLayout.Children.Add(nextButton);

        Content = rootLayout;
    }

    /// <summary>
    /// Title goes in column 0 and value in column 1 of the given row; both are hidden when
    /// visibilityPath resolves to null.
    /// </summary>
    private void AddField(Grid grid, int row, string titleMember, string visibilityPath, string valuePath)
    {
        var title = new Label { Style = (Style)GetStaticResource("WizardFieldTitleStyle") };
        Grid.SetColumn(title, 0);
        Grid.SetRow(title, row);
        title.SetBinding(Label.TextProperty, ResourceText(titleMember, title, Label.TextProperty));
        title.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath) { Converter = (IValueConverter)GetStaticResource("IsNotNull") });
        grid.Children.Add(title);

        var value = new Label { Style = (Style)GetStaticResource("ConfirmationPageValueStyle") };
        Grid.SetColumn(value, 1);
        Grid.SetRow(value, row);
        value.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath) { Converter = (IValueConverter)GetStaticResource("IsNotNull") });
        value.SetBinding(Label.TextProperty, new Binding(valuePath));
        grid.Children.Add(value);
    }

    /// <summary>
    /// Runs CustomResourceBinding against this target and property and returns the binding it
    /// provides.
    /// </summary>
    private BindingBase ResourceText(string member, BindableObject target, BindableProperty property)
    {
        var extension = new CustomResourceBinding { Member = member };
        return ((IMarkupExtension<BindingBase>)extension).ProvideValue(CreateResourceServiceProvider(target, property));
    }

    /// <summary>
    /// The prefix map lets members such as sharedbravitraresources:LocalizedText.X resolve to the
    /// shared resources namespace; the target comes before the page in the parent list.
    /// </summary>
    private IServiceProvider CreateResourceServiceProvider(object targetObject, object targetProperty)
    {
        var namespaceResolver = new XmlNamespaceResolver();
        namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
        namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
        namespaceResolver.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor");

        var valueTarget = new SimpleValueTargetProvider(new[] { targetObject, this }, targetProperty, NameScope.GetNameScope(this));
        var serviceProvider = new XamlServiceProvider();
        serviceProvider.Add(typeof(IProvideValueTarget), valueTarget);
        serviceProvider.Add(typeof(IReferenceProvider), valueTarget);
        serviceProvider.Add(typeof(IXamlTypeResolver), new XamlTypeResolver(namespaceResolver, typeof(IssueConfirmationPage).GetTypeInfo().Assembly));
        return serviceProvider;
    }

    /// <summary>
    /// A page resource wins over an application resource with the same key.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        return Application.Current.Resources[key];
    }
}
