/*
 * Hosts an admin area that shows one sub-page, chosen by name. Tap handlers call NavigateTo with a
 * details page type, which writes that type's name into the view model's SelectedPageName. Each
 * OnAppearing builds a fresh view model from the master's view model, seeded with the stored
 * startup name, and OnDisappearing disposes it. A name requested before any view model exists is
 * kept for the next appearance.
 */
using System;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Pages.DetailPages.AdminPages;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.ViewModels;
using Sylenix.Logging;
using BraviTra.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdminPage : DetailPage
{
    private static ILogger log => LogHelper.GetLogger<AdminPage>();

    public AdminPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Null until OnAppearing sets the binding context, or when the binding context is of another
    /// type.
    /// </summary>
    public AdminPageViewModel ViewModel => BindingContext as AdminPageViewModel;

    public static readonly BindableProperty MasterViewModelProperty = BindableProperty.Create(nameof(MasterViewModel), typeof(MasterPageViewModel), typeof(AdminPage), null, BindingMode.TwoWay);
    public MasterPageViewModel MasterViewModel
    {
        get { return (MasterPageViewModel)GetValue(MasterViewModelProperty); }
        private set { SetValue(MasterViewModelProperty, value); }
    }

    /// <summary>
    /// Seeds SelectedPageName on each appearance, and changes only when NavigateTo runs with no
    /// view model.
    /// </summary>
    string startupPageName = nameof(ActivityAdminPage);
    public override bool IsPinProtected => true;

    public override void OnAppearing(MasterPage master)
    {
        // A new view model on every appearance, so the selection falls back to startupPageName.
        BindingContext = new AdminPageViewModel(master.ViewModel) 
        { 
            SelectedPageName = startupPageName 
        };
        base.OnAppearing(master);
        MasterViewModel = master.ViewModel;
    }

    public override void OnDisappearing(MasterPage master)
    {
        base.OnDisappearing(master);
        ViewModel.Dispose();
    }

    private void ActivityButton_Tapped(object sender, EventArgs e)
    {
        NavigateTo<ActivityAdminPage>();
    }

    private void UserButton_Tapped(object sender, EventArgs e)
    {
        NavigateTo<UserAdminPage>();
    }

    private void AssetButton_Tapped(object sender, EventArgs e)
    {
        NavigateTo<AssetAdminPage>();
    }

    private void OnboardingButton_Tapped(object sender, EventArgs e)
    {
        NavigateTo<OnboardingAdminPage>();
    }

    public void NavigateTo<TAdminDetailsPage>() where TAdminDetailsPage : AdminDetailsPage
    {
        var viewModel = ViewModel;
        // For example, NavigateTo<UserAdminPage>() yields "UserAdminPage".
        var detailsPageName = typeof(TAdminDetailsPage).Name;

        if (viewModel == null)
        {
            startupPageName = detailsPageName;
        }
        else
        {
            viewModel.SelectedPageName = detailsPageName;
        }
    }
}
