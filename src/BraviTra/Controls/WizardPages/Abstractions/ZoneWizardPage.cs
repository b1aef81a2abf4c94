using BraviTra.Core.ViewModels.Server;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages.Abstractions
{
    /// <summary>
    /// Base of the wizard page that picks the zone of an issue: the chosen zone goes on the issue
    /// and the wizard moves on to the asset when none is known yet (a manual issue), else to the
    /// activity.
    /// </summary>
    public abstract class ZoneWizardPage : IssueReturnWizardPage
    {
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(ZoneWizardPage),
            propertyChanged: (bindable, oldValue, newValue) => ((ZoneWizardPage)bindable).OnErrorMessageChanged());

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        protected virtual void OnErrorMessageChanged()
        {
        }

        /// <summary>A null zone stands for a skipped zone entry.</summary>
        protected void OnZoneSelected(Zone zone)
        {
            ViewModel.IssueViewModel.Zone = zone;
            // A manual issue asks for its asset after the zone.
            Navigate(() => ViewModel.IssueViewModel.Asset == null ? new EnterAssetPage(EnterAssetPageMode.IssueAsset) : new EnterActivityPage());
        }
    }
}
