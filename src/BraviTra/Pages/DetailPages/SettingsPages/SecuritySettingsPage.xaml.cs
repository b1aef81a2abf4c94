/*
 * Handles the supervisor PIN buttons on the security settings page by pushing PinEntryPage screens
 * onto the MasterPage and writing the outcome to Settings.Instance.SupervisorPin. Each button maps
 * to a PinEntryMode, and the instance ManagePin finds the enclosing SettingsPage and MasterPage
 * before the static overload builds the flow. Add asks for a new PIN and then a confirming entry.
 * Change first passes a credentials step and then reruns the Add flow. Reset passes the same step
 * and clears the PIN. Success and cancel both end in returnToSettingsPage.
 */
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecuritySettingsPage : SettingsDetailsPage
    {
        private static ILogger log => LogHelper.GetLogger<SecuritySettingsPage>();

        private enum PinEntryMode
        {
            Add,
            Change,
            Reset
        }

        public SecuritySettingsPage()
        {
            InitializeComponent();
        }

        private void AddSupervisorPinButton_Clicked(object sender, EventArgs e)
        {
            ManagePin(PinEntryMode.Add);
        }

        private void ChangeSupervisorPinButton_Clicked(object sender, EventArgs e)
        {
            ManagePin(PinEntryMode.Change);
        }

        private void ResetSupervisorPinButton_Clicked(object sender, EventArgs e)
        {
            ManagePin(PinEntryMode.Reset);
        }

        private void ManagePin(PinEntryMode pinMode)
        {
            SettingsPage settingsPage = this.FindParentOfType<SettingsPage>();
            // The master is looked up through the settings page, so both are null when this page
            // has no SettingsPage ancestor.
            MasterPage master = settingsPage?.FindParentOfType<MasterPage>();

            ManagePin(settingsPage, master, pinMode);
        }

        private static void ManagePin(SettingsPage settingsPage, MasterPage master, PinEntryMode pinMode)
        {
            void returnToSettingsPage()
            {
                // Goes back to the settings page first. The handler below then waits for that page
                // to have a binding context before opening SecuritySettingsPage inside it again.
                master.NavigateTo(settingsPage, true);

                void handler(object o, EventArgs args)
                {
                    if (settingsPage.BindingContext != null)
                    {
                        settingsPage.NavigateTo<SecuritySettingsPage>();
                        // Unsubscribes after the first non-null binding context, so the page
                        // reopens once per return and handlers do not pile up over repeated PIN
                        // flows.
                        settingsPage.BindingContextChanged -= handler;
                    }
                }

                settingsPage.BindingContextChanged += handler;
            }

            switch (pinMode)
            {
                case PinEntryMode.Add:
                {
                    // These are declared before the local functions so onConfirmPin can read the
                    // Pin entered on addPinPage once it is assigned below.
                    PinEntryPage addPinPage = null;
                    PinEntryPage confirmPinPage = null;

                    void onConfirmPin()
                    {
                        void onPinChange()
                        {
                            Settings.Instance.SupervisorPin = addPinPage.Pin;
                            returnToSettingsPage();
                        }

                        // The first entry's Pin goes to the confirm page. The setting is written
                        // only from this page's success callback, onPinChange.
                        confirmPinPage = new PinEntryPage(onPinChange, returnToSettingsPage, addPinPage.Pin)
                        {
                            ProcessStageText = LocalizedText.PinEntryPage_ConfirmSupervisorPin
                        };

                        master.NavigateTo(confirmPinPage, false);
                    }

                    addPinPage = new PinEntryPage(onConfirmPin, returnToSettingsPage, null)
                    {
                        ProcessStageText = LocalizedText.PinEntryPage_SetNewPin
                    };
                    master.NavigateTo(addPinPage, false);
                    break;
                }
                case PinEntryMode.Change:
                {
                    void onCredentialsConfirmed()
                    {
                        // After credentials are accepted, Change reuses the whole Add flow, so the
                        // new PIN is entered twice.
                        ManagePin(settingsPage, master, PinEntryMode.Add);
                    }

                    // IsEnteringCredentialsAllowed is set for Change and Reset but not for the Add
                    // pages.
                    PinEntryPage changePinPage = new PinEntryPage(onCredentialsConfirmed, returnToSettingsPage)
                    {
                        ProcessStageText = LocalizedText.PinEntryPage_ChangeSupervisorPin,
                        IsEnteringCredentialsAllowed = true
                    };
                    master.NavigateTo(changePinPage, false);
                    break;
                }
                case PinEntryMode.Reset:
                {
                    void onCredentialsConfirmed()
                    {
                        // Clears the stored PIN to null and then returns to the settings page.
                        Settings.Instance.SupervisorPin = null;
                        returnToSettingsPage();
                    }

                    PinEntryPage changePinPage = new PinEntryPage(onCredentialsConfirmed, returnToSettingsPage)
                    {
                        ProcessStageText = LocalizedText.PinEntryPage_ResetSupervisorPin,
                        IsEnteringCredentialsAllowed = true
                    };
                    master.NavigateTo(changePinPage, false);
                    break;
                }
            }
        }
    }
}
