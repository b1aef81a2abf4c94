/*
 * Registers two-way bindable properties on the thresholds wizard page for the activity form model,
 * dose-warning-threshold support and validity.
 */
using BraviTra.Core.ViewModels.Server.Requests;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages;

public partial class AddActivityThresholdsPage
{
    /// <summary>
    /// Two-way binding pushes a form model the page assigns back to the bound source.
    /// </summary>
    public static readonly BindableProperty FormViewModelProperty =
        BindableProperty.Create(nameof(FormViewModel), typeof(AddActivityViewModel), typeof(AddActivityThresholdsPage), null, BindingMode.TwoWay);
    
    /// <summary>
    /// Defaults to false until a binding supplies a value.
    /// </summary>
    public static readonly BindableProperty SupportsDoseWarningThresholdProperty =
        BindableProperty.Create(nameof(SupportsDoseWarningThreshold), typeof(bool), typeof(AddActivityThresholdsPage), false, BindingMode.TwoWay);

    /// <summary>
    /// Two-way, so validity set by the page reaches the bound source.
    /// </summary>
    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(AddActivityThresholdsPage), null, BindingMode.TwoWay);
}
