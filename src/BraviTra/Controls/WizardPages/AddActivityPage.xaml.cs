/*
 * Sets up a wizard page that starts a new activity for a given sensor type and offers every
 * DoseProfileConfiguration value as a choice. The constructor builds an AddActivityViewModel,
 * stored in a bindable property, holding an enabled activity with an empty ID, the sensor type's
 * ID and a fresh settings object when the type has one. Arriving on the page preselects the first
 * profile and focuses the name box. Each selection change writes the chosen profile into that
 * activity, and Next hands the same view model on to the thresholds page.
 */
using Sylenix;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Requests;
using BraviTra.Resources;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddActivityPage : IssueReturnWizardPage
    {
        /// <summary>
        /// Expression-bodied, so GetLogger is called on every read rather than cached.
        /// </summary>
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<AddActivityPage>();

        /// <summary>
        /// Delegates with a null activity code.
        /// </summary>
        public AddActivityPage(SensorType sensorType)
            : this(sensorType, null)
        {
        }

        public AddActivityPage(SensorType sensorType, string? activityCode)
        {
            InitializeComponent();

            // Create a settings instance if this sensor type has settings
            var sensorSettings = sensorType.HasSettings ? (SensorSettings)Activator.CreateInstance(sensorType.SettingsType!)! : null;
            this.FormViewModel = new()
            {
                Activity = new Core.ViewModels.Server.Activity()
                {
                    ID = Guid.Empty,
                    ActivityCode = activityCode,
                    IsEnabled = true,
                    AssetTypeId = sensorType.ID,
                    SensorSettings = sensorSettings
                }
            };
        }

        /// <summary>
        /// Each enum value maps to its display string and serves as the list box source, so the key
        /// is what gets stored on selection.
        /// </summary>
        public static readonly Dictionary<DoseProfileConfiguration, string> DOSEPROFILE_OPTIONS =
            Enum.GetValues(typeof(DoseProfileConfiguration))
                .Cast<DoseProfileConfiguration>()
                .ToDictionary(m => m, m => $"{m.ToDisplayString()}");

        public AddActivityViewModel? FormViewModel
        {
            get => (AddActivityViewModel)this.GetValue(FormViewModelProperty);
            set => SetValue(FormViewModelProperty, value);
        }

        /// <summary>
        /// The default is null, so FormViewModel reads null until the constructor assigns it.
        /// </summary>
        public static readonly BindableProperty FormViewModelProperty =
            BindableProperty.Create(
                propertyName: "FormViewModel",
                returnType: typeof(AddActivityViewModel),
                declaringType: typeof(AddActivityPage),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // FirstOrDefault yields the first key/value pair, which has the same type the
            // selection handler unboxes.
            DoseProfileListBox.SelectedItem = DOSEPROFILE_OPTIONS.FirstOrDefault();
            NameTextBox.Focus();
        }

        private void PreviousButton_Click(object sender, EventArgs e)
         {
            Frame.GoBack();
        }

        private void NextButton_Click(object sender, EventArgs e)
         {
            // Navigate receives a factory, and the next page gets this same view model instance to
            // keep filling.
            Navigate(() => new AddActivityThresholdsPage(FormViewModel));
	    }

        private void DoseProfileListBox_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // The unboxing cast requires SelectedItem to be one of the DOSEPROFILE_OPTIONS pairs.
            var selectedItem = (KeyValuePair<DoseProfileConfiguration, string>)((ListBox)sender).SelectedItem;
            var selectedProfile = selectedItem.Key;
            FormViewModel.Activity.DoseProfileConfiguration = selectedProfile;
        }
    }
}
