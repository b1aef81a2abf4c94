/*
 * Code-behind for the wizard page where the user edits an activity's alarm thresholds before the
 * activity is added. It uses the bindable properties SupportsDoseWarningThreshold and IsValid as
 * page state. OnNavigatedTo resets that state whenever the page is shown. Each text change in a
 * threshold entry re-runs the positivity check. The Next handler derives the HP07 or neutron
 * thresholds from the values entered, checks them again and adds the activity through the shared
 * view model. It then navigates according to the terminal and issue/return modes, and any failure
 * goes to a failure page.
 */
using System.CodeDom.Compiler;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.RadFlash;
using Microsoft.Extensions.Logging;
using BraviTra.Controls.WizardPages;
using BraviTra.Core;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Requests;
using QualaNor.SensorTypes;
using Sylenix;
using Sylenix.ElectronicDosemeter.Dmc;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000;
using Sylenix.Linq;
using Sylenix.Serialization;
using QualaNor.SensorTypes.Dmc;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sylenix.Logging;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddActivityThresholdsPage : IssueReturnWizardPage
    {
        /// <summary>
        /// Holds the view model whose Activity carries the sensor settings and scalars that the
        /// Next handler reads and writes.
        /// </summary>
        public static readonly BindableProperty FormViewModelProperty = BindableProperty.Create(
            propertyName: nameof(FormViewModel),
            returnType: typeof(AddActivityViewModel),
            declaringType: typeof(AddActivityThresholdsPage),
            defaultValue: default(AddActivityViewModel));

        /// <summary>
        /// True only while the session device is a Dmc2000Device of model DMC2000GC or DMC2000XB;
        /// OnNavigatedTo recomputes it on each visit.
        /// </summary>
        public static readonly BindableProperty SupportsDoseWarningThresholdProperty = BindableProperty.Create(
            propertyName: nameof(SupportsDoseWarningThreshold),
            returnType: typeof(bool),
            declaringType: typeof(AddActivityThresholdsPage),
            defaultValue: default(bool));

        /// <summary>
        /// Result of GetAllThresholdValidity, refreshed on each threshold text change.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            propertyName: nameof(IsValid),
            returnType: typeof(bool),
            declaringType: typeof(AddActivityThresholdsPage),
            defaultValue: default(bool));

        /// <summary>
        /// The logger is looked up again on each access rather than stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<AddActivityPage>();

        /// <summary>
        /// The view model comes from whoever builds the page; it is stored in the bindable property
        /// after the XAML component tree has been initialised.
        /// </summary>
        public AddActivityThresholdsPage(AddActivityViewModel formViewModel)
        {
            this.InitializeComponent();
            this.FormViewModel = formViewModel;
        }

        public AddActivityViewModel FormViewModel
        {
            get => (AddActivityViewModel)GetValue(FormViewModelProperty);
            set => SetValue(FormViewModelProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public bool SupportsDoseWarningThreshold
        {
            get => (bool)GetValue(SupportsDoseWarningThresholdProperty);
            set => SetValue(SupportsDoseWarningThresholdProperty, value);
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // Focus the first entry in the edit form so the user can simply start typing to edit the thresholds.
            FormContainer.FindFirstChildOfType<Entry>()?.Focus();

            // Any other device, or no Dmc2000 device, clears the flag, so a value from an earlier
            // visit cannot carry over.
            if (ViewModel.Session.Epd is Dmc2000Device dmc2000)
            {
                this.SupportsDoseWarningThreshold = dmc2000.DmcModel == DmcModel.DMC2000GC ||
                    dmc2000.DmcModel == DmcModel.DMC2000XB;
            }
            else
            {
                this.SupportsDoseWarningThreshold = false;
            }

            // Entries are pre-populated with default values, so initially everything is valid.
            this.IsValid = true;
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            Frame.GoBack();
        }

        /// <summary>
        /// async void is needed for a UI event handler, so every exception is caught here and
        /// turned into navigation to IssueFailurePage instead of escaping.
        /// </summary>
        private async void NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                var activity = FormViewModel.Activity;

                // Convert HP10-based legacy alarms to HP07.
                switch (activity.SensorSettings)
                {
                    // HP07 values are derived from HP10 before validation, so the check below sees
                    // the derived values. For example, an Hp10 dose alarm of 2 with Hp07Scalar 10
                    // becomes an Hp07 dose alarm of 20.
                    case EpdSettings epdSettings:
                        epdSettings.Hp07DoseAlarmThreshold = epdSettings.Hp10DoseAlarmThreshold
                            * FormViewModel.Hp07Scalar;
                        epdSettings.Hp07DoseRateAlarmThreshold = epdSettings.Hp10DoseRateAlarmThreshold
                            * FormViewModel.Hp07Scalar;
                        epdSettings.Hp07DoseRateWarningThreshold = epdSettings.Hp10DoseRateWarningThreshold
                            * FormViewModel.Hp07Scalar;
                        break;

                    // Neutron values are derived from the gamma thresholds. For example, an HpG
                    // dose alarm of 2 with HpNScalar 0.5 gives HpN 1 and HpG+N 2 + 2×0.5 = 3.
                    // RadFlash and Dmc settings have no case here and are left as entered.
                    case NeutronEpdSettings neutronEpdSettings:
                        neutronEpdSettings.HpGPlusNDoseAlarmThreshold = neutronEpdSettings.HpGDoseAlarmThreshold
                            + neutronEpdSettings.HpGDoseAlarmThreshold * FormViewModel.HpNScalar;
                        neutronEpdSettings.HpNDoseAlarmThreshold = neutronEpdSettings.HpGDoseAlarmThreshold
                            * FormViewModel.HpNScalar;
                        neutronEpdSettings.HpNDoseRateAlarmThreshold = neutronEpdSettings.HpGDoseRateAlarmThreshold
                            * FormViewModel.HpNScalar;
                        neutronEpdSettings.HpNDoseRateWarningThreshold = neutronEpdSettings.HpGDoseRateWarningThreshold
                            * FormViewModel.HpNScalar;
                        break;
                }

                // Check that all values are valid, then move on.
                if (GetAllThresholdValidity())
                {
                    // If validation fails, nothing is added and the page stays put, but the
                    // derived values above remain written into the settings.
                    try
                    {
                        // IsAdding is cleared in the finally block, so it resets even when
                        // AddActivity throws. ConfigureAwait(true) resumes on the captured
                        // context, where the navigation below runs.
                        FormViewModel.IsAdding = true;
                        await ViewModel.AddActivity(activity).ConfigureAwait(true);
                    }
                    finally
                    {
                        FormViewModel.IsAdding = false;
                    }

                    // The issue flow only sees the new activity after AddActivity has completed
                    // without throwing.
                    ViewModel.IssueViewModel.Activity = activity;

                    // RapidCheckin goes straight to check-in progress, and every other
                    // issue/return mode goes to the confirmation page.
                    if (Settings.Instance.TerminalMode == TerminalMode.IssueReturn)
                    {
                        switch (Settings.Instance.IssueReturnMode)
                        {
                            case IssueReturnMode.RapidCheckin:
                                Navigate(() => new ReturnCheckInProgressPage());
                                break;

                            default:
                                Navigate(() => new IssueConfirmationPage());
                                break;
                        }
                    }
                    else if (Settings.Instance.TerminalMode == TerminalMode.AlarmUpdate)
                    {
                        Navigate(() => new AlarmUpdateInProgressPage());
                    }
                    else
                    {
                        // This exception is caught by the outer handler and reported on the
                        // failure page like any other error.
                        throw new NotImplementedException($"Navigation from the {nameof(AddActivityThresholdsPage)} when " +
                            $"in Terminal Mode {Settings.Instance.TerminalMode.ToDisplayString()} is not yet supported.");
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when trying to add an activity."), ex);

                // Collects the message of each exception in the inner-exception tree and puts each
                // one on its own line.
                var errorMessage = ex.GetInnerExceptionTree()
                    .Select(m => m.Message)
                    .StringJoin(Environment.NewLine);

                Navigate(() => new IssueFailurePage(errorMessage));
            }
        }

        /// <summary>
        /// Checks the <see cref="AddActivityViewModel.Activity"/>'s <see cref="EpdSettings"/> to
        /// see if all alarms are valid and different from zero. When they are not valid, button
        /// elements are disabled to prevent proceeding until valid data has been entered.
        /// </summary>
        private bool GetAllThresholdValidity()
        {
            // Sensor types without settings always pass. For a type with settings, each threshold
            // must be strictly positive, so zero or negative values fail.
            if (FormViewModel.Activity.SensorType.HasSettings)
            {
                switch (FormViewModel.Activity.SensorSettings)
                {
                    case EpdSettings epdSettings:
                        var valid = epdSettings.Hp10DoseAlarmThreshold > 0 &&
                            epdSettings.Hp10DoseRateWarningThreshold > 0 &&
                            epdSettings.Hp10DoseRateAlarmThreshold > 0 &&
                            epdSettings.Hp07DoseAlarmThreshold > 0 &&
                            epdSettings.Hp07DoseRateWarningThreshold > 0 &&
                            epdSettings.Hp07DoseRateAlarmThreshold > 0;

                        return valid;

                    case NeutronEpdSettings neutronEpdSettings:
                        valid = neutronEpdSettings.HpGDoseAlarmThreshold > 0 &&
                            neutronEpdSettings.HpGDoseRateWarningThreshold > 0 &&
                            neutronEpdSettings.HpGDoseRateAlarmThreshold > 0 &&
                            neutronEpdSettings.HpNDoseAlarmThreshold > 0 &&
                            neutronEpdSettings.HpNDoseRateWarningThreshold > 0 &&
                            neutronEpdSettings.HpNDoseRateAlarmThreshold > 0 &&
                            neutronEpdSettings.HpGPlusNDoseAlarmThreshold > 0;

                        return valid;


                    // The dose profile interval only has to be positive when dose profiles are
                    // enabled, that is, when the configuration is not Never.
                    case RadFlashSettings radFlashSettings:
                        valid = radFlashSettings.Hp10DoseAlarmThreshold > 0 &&
                            radFlashSettings.Hp10DoseRateWarningThreshold > 0 &&
                            radFlashSettings.Hp10DoseRateAlarmThreshold > 0 &&
                            (FormViewModel.Activity.DoseProfileConfiguration == DoseProfileConfiguration.Never ||
                             radFlashSettings.DoseProfileIntervalSeconds > 0);

                        return valid;

                    // The dose warning threshold is optional: null passes, but a value that is
                    // present must be positive.
                    case DmcSettings dmcSettings:
                        return dmcSettings.Hp10DoseAlarmThreshold > 0 &&
                            dmcSettings.Hp10DoseRateWarningThreshold > 0 &&
                            dmcSettings.Hp10DoseRateAlarmThreshold > 0 &&
                            (!dmcSettings.Hp10DoseWarningThreshold.HasValue || dmcSettings.Hp10DoseWarningThreshold.Value > 0);

                    default:
                        // Unknown settings types, or null settings on a type with settings, throw.
                        // From Next this ends on the failure page.
                        throw new NotSupportedException($"Validating thresholds of type '{this.FormViewModel.Activity.SensorSettings?.GetType().FullName}' is not supported");
                }
            }

            return true;
        }

        private void ThresholdTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke, so IsValid follows the current entry values without waiting
            // for Next.
            this.IsValid = this.GetAllThresholdValidity();
        }
    }
}
