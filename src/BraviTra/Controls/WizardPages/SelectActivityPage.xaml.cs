/*
 * Shows a bindable list of server activities, passes a tapped one to the base page's selection
 * handler and opens an add-activity page on request; selection failures are logged and shown on an
 * issue page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Sylenix.CS.EventArguments;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Controls.WizardPages.Abstractions;
using QualaNor.SensorTypes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectActivityPage : ActivityWizardPage
{
    private static ILogger log => LogHelper.GetLogger<SelectActivityPage>();

    /// <summary>
    /// Has no default value, so Activities is null until it is set or bound.
    /// </summary>
    public static readonly BindableProperty ActivitiesProperty = BindableProperty.Create(nameof(Activities),
        typeof(IEnumerable<BraviTra.Core.ViewModels.Server.Activity>), typeof(SelectActivityPage));

    public SelectActivityPage()
    {
        InitializeComponent();
    }

    public IEnumerable<BraviTra.Core.ViewModels.Server.Activity> Activities
    {
        get => (IEnumerable<BraviTra.Core.ViewModels.Server.Activity>)GetValue(ActivitiesProperty);
        set => SetValue(ActivitiesProperty, value);
    }

    /// <summary>
    /// Being async void, it must catch everything itself, since no exception reaches the event
    /// raiser.
    /// </summary>
    private async void ActivityListBox_ItemTapped(object sender, EventArgs<object> e)
    {
        try
        {
            // An item that is not an Activity becomes null here and is still passed on.
            var activity = e.Item as BraviTra.Core.ViewModels.Server.Activity;

            await OnActivitySelected(activity).ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when an activity was tapped.", ex);

            // Joins the messages of the whole inner-exception tree, one per line.
            var errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);
            Navigate(() => new IssueFailurePage(errorMessage));
        }
    }

    private void AddActivity_Tapped(object sender, EventArgs e)
    {
        // A sensor type that is not a SensorType reaches AddActivityPage as null.
        Navigate(() => new AddActivityPage(ViewModel.Info.SensorType as SensorType));
    }
}
