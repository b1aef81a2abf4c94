using Sylenix;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Models;
using Sylenix.IO.Bluetooth;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Controls.WizardPages.Abstractions;
using BraviTra.Core.Classes;
using BraviTra.Core.ViewModels;

namespace BraviTra.Controls.WizardPages;

/// <summary>
/// Wizard frame that also watches the session's Bluetooth reader: if the discovered EPD leaves the
/// Near region and stays out for BLUETOOTH_DEVICE_REALLY_CLOSE_TIMEOUT, the EPD is removed from the
/// session.
/// </summary>
public class IssueReturnWizardFrame : WizardFrame<IssueReturnWizardPage>
{
    private static ILogger log => LogHelper.GetLogger<IssueReturnWizardFrame>();

    private readonly CancellationTokenSource cts;

    private CancellationTokenSource bluetoothTimeoutCts;
    private IssueReturnWizardViewModel viewModel;

    public IssueReturnWizardFrame( IssueReturnWizardViewModel viewModel )
    {
        cts = new();
        this.viewModel = viewModel;
        // Listening to PropertyChanging, not PropertyChanged, gives access to the old session so
        // its reader can be unsubscribed before it is replaced.
        this.viewModel.AttachPropertyChanging<IssueReturnWizardViewModel>( m => m.Session, OnSessionChanging );
    }

    public override void Dispose()
    {
        // Lets the current page drop its key handler before the frame goes away.
        CurrentPage?.OnNavigatedFrom();

        viewModel.DetachPropertyChanging<IssueReturnWizardViewModel>( m => m.Session, OnSessionChanging );

        base.Dispose();

        // The check stops a second Dispose from cancelling or disposing the source again.
        if ( !cts.IsCancellationRequested )
        {
            cts.Cancel();

            cts.Dispose();
        }
    }

    public CancellationToken CancellationToken => cts.Token;

    private void OnSessionChanging( object sender, PropertyChangingEventArgs args )
    {
        // Only Bluetooth readers raise region changes; other readers are never subscribed.
        if ( args.OldValue is IssueReturnSession oldSession && oldSession.Reader is BluetoothReader oldReader )
        {
            oldReader.CurrentDiscoveredEpdSmoothedRegionChanged -= OnSmoothedRegionChanged;
        }

        if ( args.NewValue is IssueReturnSession newSession && newSession.Reader is BluetoothReader newReader )
        {
            newReader.CurrentDiscoveredEpdSmoothedRegionChanged += OnSmoothedRegionChanged;
        }
    }

    // The time period used to decide when a Bluetooth device is no longer really close, once this
    // delta has expired since the last Bluetooth signal from the device, the current wizard page
    // will time out (if page timeouts are configured)
    // NOTE: This is to prevent the entire session timing out when the last Bluetooth signal from
    // the device was sometime ago but the device remains reasonably close...
    private static readonly TimeSpan BLUETOOTH_DEVICE_REALLY_CLOSE_TIMEOUT = TimeSpan.FromSeconds( 5 );

    /// <summary>
    /// Runs as async void, so the outer catch is the only thing stopping an exception from escaping
    /// the event.
    /// </summary>
    private async void OnSmoothedRegionChanged( object sender, EventArgs args )
    {
        var bluetoothReader = sender as BluetoothReader;

        try
        {
            // Cancel the current time out
            bluetoothTimeoutCts?.Cancel();

            var page = CurrentPage;
            var session = viewModel.Session;

            // The timeout starts only on pages that opt in, only while the EPD is out of Near, and
            // only with a session.
            if ( ( page?.IsBluetoothTimeoutSupported ?? false ) &&
                bluetoothReader.CurrentDiscoveredEpdSmoothedRegion != RssiRegion.Near &&
                session is not null )
            {
                using var cts = new CancellationTokenSource();
                try
                {
                    // Retain reference so that it can be cancelled
                    bluetoothTimeoutCts = cts;

                    await Task.Delay( BLUETOOTH_DEVICE_REALLY_CLOSE_TIMEOUT, cts.Token );

                    log.Debug( m => m( "'{0}' page timed out after {1} because the Bluetooth device is no longer really close. {2} will now be auto-removed.", page.GetType().Name, BLUETOOTH_DEVICE_REALLY_CLOSE_TIMEOUT.ToFriendlyString( "0" ), session.DiscoveredEpd ) );

                    session.RemoveEpd();
                }
                catch ( OperationCanceledException ) when ( cts.IsCancellationRequested )
                {
                    log.Warn( m => m( "'{0}' page Bluetooth time out has been cancelled.", page.GetType().Name ) );
                }
                finally
                {
                    //Set reference null so the CancellationTokenSource can be disposed.
                    if ( bluetoothTimeoutCts == cts )
                    {
                        bluetoothTimeoutCts = null;
                    }
                }
            }
        }
        catch ( Exception e )
        {
            log.Error( m => m( "An error occurred when the discovered EPD region changed to {0}.", bluetoothReader?.CurrentDiscoveredEpdSmoothedRegion.ToDisplayString() ), e );
        }
    }

    /// <summary>
    /// Order matters: the new page gets its frame before base.Navigate, and OnNavigatedTo runs only
    /// after base.Navigate has finished.
    /// </summary>
    protected override void Navigate( IssueReturnWizardPage oldPage, IssueReturnWizardPage newPage )
    {
        if ( oldPage is not null && oldPage is not null )
        {
            oldPage.OnNavigatedFrom();
        }

        if ( newPage is not null )
        {
            newPage.Frame = this;
        }

        base.Navigate( oldPage, newPage );

        if ( oldPage is not null )
        {
            oldPage.Frame = default;
        }

        if ( newPage is not null )
        {
            newPage.OnNavigatedTo();
        }
    }
}
