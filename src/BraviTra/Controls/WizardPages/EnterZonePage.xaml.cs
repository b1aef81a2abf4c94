/*
 * Lets the user choose a zone for an issue, either by tapping a short list or by typing a name. On
 * navigation it loads zones filtered by the issue's customer and facility into ValidZones. It then
 * decides whether the tap list is shown. Typed text is matched either exactly or by
 * space-separated parts. An exact match selects the zone directly, while partial matches open
 * SelectZonePage. When the list is hidden, the text entry gets focus after a short delay, and
 * again whenever the error message changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.Logging;
using Sylenix.Linq;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Helpers;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Core;
using BraviTra.Controls.WizardPages.Abstractions;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterZonePage : ZoneWizardPage
    {
        /// <summary>
        /// Upper bound on zone count for showing the tap list instead of relying on typing.
        /// </summary>
        public const int MAX_VISIBLE_ZONES = 7;

        private static ILogger log => LogHelper.GetLogger<EnterZonePage>();
            
        public static readonly BindableProperty ValidZonesProperty =
            BindableProperty.Create(nameof(ValidZones), typeof(List<Zone>), typeof(EnterZonePage), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsZoneSelectionVisibleProperty =
            BindableProperty.Create(nameof(IsZoneSelectionVisible), typeof(bool), typeof(EnterZonePage), null, BindingMode.TwoWay);

        public EnterZonePage()
        {
            InitializeComponent();
        }
        
        public List<Zone> ValidZones
        {
            get => (List<Zone>)GetValue(ValidZonesProperty);
            set => SetValue(ValidZonesProperty, value);
        }
        
        public bool IsZoneSelectionVisible
        {
            get => (bool)GetValue(IsZoneSelectionVisibleProperty);
            set => SetValue(IsZoneSelectionVisibleProperty, value);
        }
        
        private void WizardPage_OnLoaded(object sender, EventArgs e)
        {
            DelayedFocusEntry();
        }
        
        /// <summary>
        /// The method is async void, so exceptions cannot reach a caller and are all handled here.
        /// The inner finally clears the busy state before any error navigation happens.
        /// </summary>
        public override async void OnNavigatedTo()
        {
            try
            {
                try
                {
                    SetIsBusy(true);

                    base.OnNavigatedTo();

                    var scope = ViewModel.IssueViewModel.GetScope();
                    var criteria = new ZoneIndexFilter
                    {
                        FilterMode = Settings.Instance.IsExactMatchSearchingEnabled
                            ? FilterMode.ExactMatch
                            : FilterMode.Normal,
                        IsIssueSupported = true,
                        CustomerId = scope.CustomerId,
                        FacilityId = scope.FacilityId,
                    };
                    
                    var zones = await ViewModel.GetZones(criteria);

                    ValidZones = zones.ToList();
                    // Example: with 5 zones, a keyboard connected and no pointer support, this is
                    // false, so the user types a name instead of tapping.
                    IsZoneSelectionVisible = ValidZones.Count <= MAX_VISIBLE_ZONES && (Keypad.IsPointerSupported || !Keypad.IsKeyboardConnected);
                    
                    DelayedFocusEntry();
                }
                finally
                {
                    SetIsBusy(false);
                }
            }
            catch (Exception exception)
            {
                log.Error("An error occurred when getting valid Zones.", exception);

                // Flattens the exception and its inner exceptions into one message per line for
                // the failure page.
                var errorMessage = exception.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);

                Navigate(() => new IssueFailurePage(errorMessage));
            }
        }

        /// <summary>
        /// Acts only when the list is hidden. The wait runs off the UI thread, and focusing is then
        /// marshalled back to the main thread because it touches controls.
        /// </summary>
        private void DelayedFocusEntry()
        {
            // Wait for items to load then focus entry
            if (!IsZoneSelectionVisible)
            {
                Task.Run(async () =>
                {
                    // This delay gives the device a chance to settle and display all elements.
                    await Task.Delay(100);
                    DeviceHelper.TryInvokeOnMainThread(FocusEntry);
                });
            }
        }

        private void ListBox_ItemTapped(object sender, Sylenix.CS.EventArguments.EventArgs<object> args)
        {
            if (args.Item is Zone zone)
            {
                OnZoneSelected(zone);
            }
        }

        private void ZoneNameTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ErrorMessage = null;
        }

        private void ZoneNameEntry_Completed(object sender, EventArgs e)
        {
            var zoneName = ZoneNameTextBox.Text;

            if (!string.IsNullOrEmpty(zoneName))
            {
                // Splits on single spaces and drops empty pieces, so "A  12" yields ["A", "12"].
                var searchParts = zoneName.Split(new[] {' '}).Where(m => !string.IsNullOrEmpty(m)).ToArray();

                var hasMatch = false;

                // Exact mode compares the whole text case-sensitively with each name. Split parts
                // are not used here.
                if (Settings.Instance.IsExactMatchSearchingEnabled && ValidZones.Any(m => zoneName.Equals(m.Name), out var zone))
                {
                    hasMatch = true;

                    OnZoneSelected(zone);
                }
                else if (! Settings.Instance.IsExactMatchSearchingEnabled)
                {
                    // A zone matches when every part occurs somewhere in its name, ignoring case;
                    // a null name counts as empty. For example, "north 2" matches "North Dock 2".
                    // The Any() guard matters because All over no parts would be true and match
                    // every zone.
                    var matches = ValidZones.Where(s => searchParts.Any() && searchParts.All(m => CultureInfo.InvariantCulture.CompareInfo.IndexOf(s.Name ?? string.Empty, m, CompareOptions.IgnoreCase) >= 0)).ToArray();

                    if (matches.Any())
                    {
                        hasMatch = true;

                        Navigate(() => new SelectZonePage { Zones = matches.OrderBy(m => m.Name).ToArray() });
                    }
                }

                // This is also reached in exact mode when no name is equal.
                if (!hasMatch)
                {
                    ErrorMessage = CustomResourceManager.GetCustomResourceOrDefault("IssueReturnWizard_EnterZonePage_ZoneNotFound", typeof(LocalizedText));
                }
            }
            else if (Keypad.AllowsSkip)
            {
                // An empty entry with skipping allowed selects no zone at all.
                OnZoneSelected(null);
            }
        }

        protected override void OnErrorMessageChanged()
        {
            // Refocuses the entry so the user can correct the name after an error appears or
            // clears.
            DelayedFocusEntry();
        }
        
        private void FocusEntry()
        {
            // Selecting the whole text means the next typed input replaces it.
            this.ZoneNameTextBox.CursorPosition = 0;
            this.ZoneNameTextBox.SelectionLength = ZoneNameTextBox.Text?.Length ?? 0;
        }
        
        protected override void InputService_PreviewKeyDown(object sender, EventArgs e)
        {
            // Moves focus to the name entry before the base key handling runs.
            ZoneNameTextBox.Focus();
            
            base.InputService_PreviewKeyDown(sender, e);
        }
    }
}
