/*
 * Base for the pages shown inside IssueReturnWizardFrame, which sets a page's Frame before showing
 * it, calls OnNavigatedTo once it is shown and OnNavigatedFrom before leaving it. While a page is
 * current it listens for key presses through the input service. The Navigate overloads build the
 * next page, synchronously or asynchronously, on the main thread and hand it to the frame.
 * GetAssetTypePromptPages turns an asset type's prompts into prompt pages.
 */
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Core.ViewModels.Server.RoutineTesting;
using BraviTra.Helpers;
using Sylenix.Logging;
using BraviTra.Services;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages;

public abstract class IssueReturnWizardPage : ContentView
{
    private static ILogger log => LogHelper.GetLogger<IssueReturnWizardPage>();

    public static readonly BindableProperty IsBusyProperty = BindableProperty.Create( nameof( IsBusy ), typeof( bool ), typeof( IssueReturnWizardPage ), default( bool ), BindingMode.OneWay );

    public bool IsBusy
    {
        get => (bool)GetValue( IsBusyProperty );
        // Only the page changes this; SetIsBusy marshals the change to the main thread.
        private set => SetValue( IsBusyProperty, value );
    }

    public IssueReturnWizardViewModel ViewModel { get; set; }

    public IssueReturnWizardFrame Frame { get; set; }

    public DateTime DateNavigatedTo { get; private set; }

    /// <summary>
    /// The frame arms its Bluetooth timeout only while the current page returns true here. If the
    /// reader's smoothed region is not Near for five seconds, the frame removes the session's EPD.
    /// </summary>
    public virtual bool IsBluetoothTimeoutSupported => false;

    public virtual bool IsEndPage => false;

    public virtual void OnNavigatedTo()
    {
        DateNavigatedTo = DateTime.UtcNow;

        var inputService = DependencyService.Get<IInputService>();

        // Paired with the unsubscription in OnNavigatedFrom. Overrides of either method must call
        // base, or the handler stays attached after the page is left.
        inputService.PreviewKeyDown += InputService_PreviewKeyDown;

        // Raised after the frame has set Frame and finished navigating, so Loaded handlers can
        // already navigate onward.
        Loaded?.Invoke( this, EventArgs.Empty );
    }

    /// <summary>
    /// Raised once the page is shown in its frame.
    /// </summary>
    public event EventHandler Loaded;

    public virtual void OnNavigatedFrom()
    {
        var inputService = DependencyService.Get<IInputService>();

        inputService.PreviewKeyDown -= InputService_PreviewKeyDown;
    }

    /// <summary>
    /// Empty by default, so key presses are ignored unless a page overrides this.
    /// </summary>
    protected virtual void InputService_PreviewKeyDown( object sender, EventArgs e )
    {
    }

    protected void SetIsBusy( bool isBusy ) =>
        DeviceHelper.TryInvokeOnMainThread( () =>
            IsBusy = isBusy );

    protected override void OnBindingContextChanged()
    {
        // The 'as' cast leaves ViewModel null when the binding context is any other type.
        ViewModel = BindingContext as IssueReturnWizardViewModel;

        base.OnBindingContextChanged();
    }

    protected void Navigate( IssueReturnWizardPage page )
    {
        if ( page is null )
        {
            throw new ArgumentNullException( nameof( page ), GetType().Name + " cannot navigate to a null page." );
        }

        // Only the four success and failure result pages are passed to the frame with retain set
        // to true.
        var retain = page is IssueSuccessPage || page is IssueFailurePage || page is ReturnSuccessPage || page is ReturnFailurePage;

        // Frame is null before the frame shows this page and is cleared once it navigates away. A
        // stale page therefore only logs a warning instead of navigating.
        if ( Frame is IssueReturnWizardFrame frame )
        {
            frame.Navigate( page, retain );
        }
        else
        {
            log.Warn( m => m( "{0} cannot navigate to a {1} because the frame is null.", GetType().Name, page.GetType().Name ) );
        }
    }

    protected void Navigate( Func<Task<IssueReturnWizardPage>> createPageTask ) =>
        DeviceHelper.TryInvokeOnMainThread( async () =>
        {
            IssueReturnWizardPage page = null;
            // Failures in the factory or in navigation are logged, not rethrown. If the factory
            // itself threw, page is still null, so the log names createPageTask instead.
            try
            {
                page = await createPageTask().ConfigureAwait( true );

                Navigate( page );
            }
            catch ( Exception e )
            {
                log.Error( "Unable to navigate to given wizard page " + ( page?.GetType().Name ?? nameof( createPageTask ) ), e );
            }
        } );

    /// <summary>
    /// Unlike the async overload, this one has no try/catch of its own.
    /// </summary>
    protected void Navigate( Func<IssueReturnWizardPage> createPageFunc ) =>
        DeviceHelper.TryInvokeOnMainThread( () =>
        {
            var page = createPageFunc();

            Navigate( page );
        } );

    protected async Task<ICollection<IssueReturnWizardPage>> GetAssetTypePromptPages( Asset asset, IssueReturnPromptConfiguration configuration )
    {
        var filter = new AssetTypeIssueReturnPromptIndexFilter()
        {
            AssetTypeId = asset.AssetTypeId,
            IssueReturnPromptConfiguration = configuration
        };

        // Captured once, so every ServiceResult built in this batch carries the same timestamp.
        var timestamp = DateTime.UtcNow;

        // Produces one IssueReturnPromptPage per prompt, in the order the prompts are returned. A
        // prompt with a RoutineTestDefinitionId gets a new ServiceResult holding one field value
        // per field definition, each created by NewFieldValue(null). For example, a definition
        // with three fields yields three RoutineTestFieldValues. Prompts without a definition get
        // a null ServiceResult.
        return ( await ViewModel.GetIssueReturnPrompts( filter, loadDefinitions: true ).ConfigureAwait( true ) )
            .Select( m => new
            {
                Prompt = m,
                ServiceResult = m.RoutineTestDefinitionId is not null
                    ? new ServiceResult()
                    {
                        AssetId = asset.ID,
                        Timestamp = timestamp,
                        RoutineTestDefinition = m.RoutineTestDefinition,
                        RoutineTestDefinitionId = m.RoutineTestDefinitionId.Value,
                        RoutineTestFieldValues = new( m.RoutineTestDefinition.RoutineTestFieldDefinitions
                            .Select( f => new RoutineTestFieldValue()
                            {
                                RoutineTestFieldDefinition = f,
                                RoutineTestFieldDefinitionId = f.ID,
                                CustomFieldValue = f.CustomFieldDefinition.NewFieldValue(null)
                            } ) )
                    }
                    : null
            } )
            .Select( m => new IssueReturnPromptPage() { Prompt = m.Prompt, ServiceResult = m.ServiceResult } )
            .Cast<IssueReturnWizardPage>()
            .ToList();
    }
}
