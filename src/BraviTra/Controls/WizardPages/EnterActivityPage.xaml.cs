/*
 * Prepares the step where the user picks the activity that a sensor is being issued for. On
 * arrival it loads the activities that fit the sensor's type, scope and zone, plus the prompts
 * shown on every electronic issue. A short list can be tapped; otherwise the user types an
 * activity code. A single exact match, a tapped item, or an empty entry when skipping is allowed
 * goes to OnActivitySelected. Several matches open SelectActivityPage, none sets ErrorMessage, and
 * load or selection failures navigate to IssueFailurePage with every inner exception message.
 * Whenever the list is hidden, the entry's text is selected after a short delay so the next
 * keystrokes replace it.
 */
using Autofac;
using Sylenix;
using Sylenix.Linq;
using BraviTra.Controls.WizardPages.Abstractions;
using BraviTra.Core;
using BraviTra.Core.Models;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Extensions;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Helpers;
using Unit = QualaNor.SensorTypes.Units.Unit;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EnterActivityPage : ActivityWizardPage
{
    /// <summary>
    /// Expression-bodied, so the logger is asked from LogHelper on every access rather than stored.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<EnterActivityPage>();
    /// <summary>
    /// Largest activity count still shown as a tappable list; the initial search fetches at most 8,
    /// so 8 results is enough to hide the list.
    /// </summary>
    public const int MAX_INITIAL_ACTIVITIES = 7;
    /// <summary>
    /// Record limit used once a code or search term is given; a null code uses 8 instead.
    /// </summary>
    public const int MAX_ACTIVITIES = 25;

    /// <summary>
    /// Filled from the search in OnNavigatedTo; the list shown when IsActivitySelectionVisible is
    /// true.
    /// </summary>
    public static readonly BindableProperty ValidActivitiesProperty = BindableProperty.Create(nameof(ValidActivities), typeof(List<Activity>), typeof(EnterActivityPage));

    public List<Activity> ValidActivities
    {
        get => (List<Activity>)GetValue(ValidActivitiesProperty);
        set => SetValue(ValidActivitiesProperty, value);
    }

    /// <summary>
    /// While false, the page expects typed input and DelayedFocusEntry selects the entry text.
    /// </summary>
    public static readonly BindableProperty IsActivitySelectionVisibleProperty = BindableProperty.Create(nameof(IsActivitySelectionVisible), typeof(bool), typeof(EnterActivityPage));
    public bool IsActivitySelectionVisible
    {
        get => (bool)GetValue(IsActivitySelectionVisibleProperty);
        set => SetValue(IsActivitySelectionVisibleProperty, value);
    }

    public EnterActivityPage()
    {
        InitializeComponent();
    }

    private void WizardPage_OnLoaded(object sender, EventArgs e)
    {
        DelayedFocusEntry();
    }

    /// <summary>
    /// Waits 100 ms on a pool thread, then hops back to the main thread, because FocusEntry touches
    /// the text box.
    /// </summary>
    private void DelayedFocusEntry()
    {
        if (!IsActivitySelectionVisible)
        {
            Task.Run(async () =>
            {
                await Task.Delay(100);
                DeviceHelper.TryInvokeOnMainThread(() => FocusEntry());
            });
        }
    }

    /// <summary>
    /// async void with two catch levels: the inner one turns load failures into IssueFailurePage,
    /// and the outer one logs anything thrown while doing that, so no exception leaves the handler.
    /// </summary>
    public override async void OnNavigatedTo()
    {
        try
        {
            try
            {
                base.OnNavigatedTo();

                // Also true when SensorType is null; the page then selects no activity and returns
                // at once.
                if (ViewModel.Info.SensorType is not SensorType)
                {
                    await OnActivitySelected(null).ConfigureAwait(true);
                    return;
                }

                try
                {
                    // Busy is cleared in the finally even when a load throws.
                    SetIsBusy(true);
                    IReadOnlyCollection<Activity> activities = await GetActivities().ConfigureAwait(true);
                    IReadOnlyCollection<IssueReturnPrompt> prompts = await ViewModel.GetIssueReturnPrompts(new()
                    {
                        IsShownToAllElectronicIssue = true
                    }).ConfigureAwait(true);

                    // Cleared before adding, so entering the page again does not duplicate
                    // prompts.
                    ViewModel.IssueViewModel.Prompts.Clear();
                    ViewModel.IssueViewModel.Prompts.AddRange(prompts);

                    ValidActivities = activities.ToList();

                    // Example: 5 activities with a keyboard connected shows the list only if a
                    // pointer is supported; 8 activities never shows it.
                    bool isActivitySelectionVisible = ValidActivities.Count <= MAX_INITIAL_ACTIVITIES &&
                                                      (Keypad.IsPointerSupported || !Keypad.IsKeyboardConnected);

                    if (isActivitySelectionVisible)
                    {
                        // Thresholds are loaded one at a time before the list appears, so a tapped
                        // activity already carries its SensorSettings.
                        foreach (Activity activity in ValidActivities)
                        {
                            activity.SensorSettings = await ViewModel.GetActivityThresholds(activity).ConfigureAwait(true);
                        }
                    }
                    IsActivitySelectionVisible = isActivitySelectionVisible;

                    DelayedFocusEntry();
                }
                finally
                {
                    SetIsBusy(false);
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when getting valid activities.", ex);

                // Every message in the exception chain, one per line, becomes the failure page
                // text.
                string errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);

                IssueReturnWizardPage Action() => new IssueFailurePage(errorMessage);
                Navigate(Action);
            }
        }
        catch (Exception ex)
        {
            log.Error(m => m("An error occurred when navigating to the enter activity page."), ex);
        }
    }

    /// <summary>
    /// With exactMatch the code must equal ActivityCode; otherwise it is a search term. A null code
    /// leaves the search term null, so only the other criteria apply.
    /// </summary>
    private async Task<IReadOnlyCollection<Activity>> GetActivities(string activityCode = null, bool exactMatch = false)
    {
        Scope scope = ViewModel.IssueViewModel.GetScope();

        ActivityIndexFilter filter = new()
        {
            IsEnabled = true,
            SensorTypeId = ViewModel.IssueViewModel.Sensor.SensorTypeId,
            Date = DateTime.UtcNow,
            CustomerId = scope.CustomerId,
            FacilityId = scope.FacilityId,
            FilterMode = exactMatch ? FilterMode.Normal : FilterMode.Normal
        };

        // When a zone is set, activities are filtered by it and IncludeAllZones is also set.
        if (AppState.Instance.Zone.ID != null)
        {
            filter.ZoneId = AppState.Instance.Zone.ID;
            filter.IncludeAllZones = true;
        }

        if (exactMatch)
        {
            filter.ActivityCode = activityCode;
        }
        else
        {
            filter.SearchTerm = activityCode;
        }

        // Example: OnNavigatedTo passes no code, so at most 8 come back; a typed code allows up to
        // 25.
        return await ViewModel.GetActivities(filter, limitRecords: activityCode != null ? MAX_ACTIVITIES : 8).ConfigureAwait(false);
    }

    /// <summary>
    /// Taps on items that are not an Activity are ignored.
    /// </summary>
    private async void ListBox_ItemTapped(object sender, Sylenix.CS.EventArguments.EventArgs<object> args)
    {
        try
        {
            try
            {
                if (args.Item is Activity activity)
                {
                    await OnActivitySelected(activity);
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when loading an activity's properties.", ex);

                string errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);

                IssueReturnWizardPage Action() => new IssueFailurePage(errorMessage);
                Navigate(Action);
            }
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when handling the list box item tapped event.", ex);
        }
    }

    /// <summary>
    /// Any edit clears the previous error; the OnErrorMessageChanged override then schedules
    /// DelayedFocusEntry.
    /// </summary>
    private void ActivityCodeTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        ErrorMessage = null;
    }

    private async void ActivityCodeEntry_Completed(object sender, EventArgs e)
    {
        try
        {
            string activityCode = ActivityCodeTextBox.Text;

            if (!string.IsNullOrEmpty(activityCode))
            {
                string[] activityCodeSplitted = activityCode.Split(' ')
                    .Select(m => m.RemoveNonLettersAndNonDigits())
                    .Where(m => !string.IsNullOrEmpty(m))
                    .ToArray();

                IReadOnlyCollection<Activity> activityCodeSearch = await GetActivities(activityCode, Core.Settings.Instance.IsExactMatchSearchingEnabled).ConfigureAwait(true);

                // Both checks are needed: the one result must also equal the typed text exactly.
                // Example: typing "A1" that finds only "a1" fails string.Equals and goes to the
                // selection page instead.
                if (activityCodeSearch.Count == 1 && activityCodeSearch.Any(m => activityCode.Equals(m.ActivityCode), out Activity activity))
                {
                    // Its thresholds are what the EPD is issued with, as when it is picked from a list.
                    activity.SensorSettings = await ViewModel.GetActivityThresholds(activity).ConfigureAwait(true);
                    await OnActivitySelected(activity).ConfigureAwait(true);
                    return;
                }

                // Covers several matches and a single non-exact match; each is given its
                // thresholds before being listed.
                if (activityCodeSearch.Any())
                {
                    foreach (Activity activityFijn in activityCodeSearch)
                    {
                        activityFijn.SensorSettings = await ViewModel.GetActivityThresholds(activityFijn).ConfigureAwait(false);
                    }
                    Activity[] activityCodeSearchArray = activityCodeSearch.ToArray();
                    SelectActivityPage Action() => new SelectActivityPage { Activities = activityCodeSearchArray };
                    Navigate(Action);
                }
                else
                {
                    // Uses the custom resource if one exists, else the LocalizedText default.
                    ErrorMessage = CustomResourceManager.GetCustomResourceOrDefault(nameof(LocalizedText.IssueReturnWizard_EnterActivityPage_ActivityNotFound), typeof(LocalizedText));
                }
            }
            else if (Keypad.AllowsSkip)
            {
                // An empty entry with skipping allowed moves on with no activity.
                OnActivitySelected(null);
            }

        }
        catch (Exception ex)
        {
            log.Error("An error occurred when handling the activity code entry completed event.", ex);
        }
    }

    private void AddActivity_Tapped(object sender, EventArgs e)
    {
        string activityCode = ActivityCodeTextBox.Text;
        // The typed text is passed along, and a sensor type that is not a SensorType becomes null
        // through the as cast.
        AddActivityPage Action() => new AddActivityPage(ViewModel.Info.SensorType as SensorType, activityCode);
        Navigate(Action);
    }

    protected override void OnErrorMessageChanged()
    {
        DelayedFocusEntry();
    }

    private void FocusEntry()
    {
        ActivityCodeTextBox.CursorPosition = 0;
        // Selects the whole text, or nothing when Text is null, so new input overwrites it.
        ActivityCodeTextBox.SelectionLength = ActivityCodeTextBox.Text?.Length ?? 0;
    }

    protected override void InputService_PreviewKeyDown(object sender, EventArgs e)
    {
        // Focus moves to the entry before the base handler runs, so the key press reaches the text
        // box.
        ActivityCodeTextBox.Focus();
        base.InputService_PreviewKeyDown(sender, e);
    }
}
