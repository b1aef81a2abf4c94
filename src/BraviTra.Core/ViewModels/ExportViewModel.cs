/*
 * Export page that writes CSV downloads, and optionally screenshots, to a removable storage
 * device. Storage watcher events reload the device list, and the SendPropertyChanged override
 * keeps the selected device valid and raises notices for properties that depend on others. Export
 * builds filters from the chosen period and runs all downloads together. It merges their progress
 * into ExportProgress and keeps its token source in a field so CancelExport can stop the run.
 */
using System.Runtime.CompilerServices;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Net;
using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using BraviTra.Core.ViewModels.Server.Filters;

namespace BraviTra.Core.ViewModels;

public class ExportViewModel : DetailPageViewModel
{
    /// <summary>
    /// Maps each ExportPeriod value to its display text; SelectedExportPeriod looks up entries in
    /// this map by key.
    /// </summary>
    public static readonly Dictionary<ExportPeriod, string> EXPORT_PERIOD_OPTIONS = Enum.GetValues(typeof(ExportPeriod))
        .Cast<ExportPeriod>()
        .ToDictionary(m => m, m => m.ToDisplayString());

    private static ILogger log => LogHelper.GetLogger<ExportViewModel>();
    private readonly RemovableStorageWatcher removableStorageWatcher;

    private bool isExportScreenshotsEnabled = true;

    private bool isExporting;
    private double exportProgress;
    private CancellationTokenSource? exportCancellationTokenSource;
    private RemovableStorageDevice? selectedStorageDevice;
    private IReadOnlyCollection<RemovableStorageDevice>? removableStorageDevices;

    public MediaService MediaService { get; }

    public bool IsExporting
    {
        get => isExporting;
        private set => SetProperty(ref isExporting, value);
    }

    public double ExportProgress
    {
        get => exportProgress;
        private set => SetProperty(ref exportProgress, value);
    }

    public RemovableStorageDevice? SelectedStorageDevice
    {
        get => selectedStorageDevice;
        set => SetProperty(ref selectedStorageDevice, value);
    }

    public IReadOnlyCollection<RemovableStorageDevice>? RemovableStorageDevices
    {
        get => removableStorageDevices;
        private set => SetProperty(ref removableStorageDevices, value);
    }

    public KeyValuePair<ExportPeriod, string> SelectedExportPeriod
    {
        // The selection is stored in AppState, not in this object; if no entry matches, the
        // default pair is returned.
        get => EXPORT_PERIOD_OPTIONS.FirstOrDefault(m => m.Key == AppState.Instance.ExportPeriod);
        set
        {
            AppState.Instance.ExportPeriod = value.Key;
            SendPropertyChanged(nameof(SelectedExportPeriod));
        }
    }

    public DateTime? From
    {
        get
        {
            // Periods start at UTC midnight. For example, LastWeek asked at 15:00 UTC gives
            // midnight seven days before today. Any other period gives null.
            switch (SelectedExportPeriod.Key)
            {
                case ExportPeriod.Today:
                    return DateTime.UtcNow.Date;
                case ExportPeriod.LastWeek:
                    return DateTime.UtcNow.Date.AddDays(-7);
                case ExportPeriod.LastMonth:
                    return DateTime.UtcNow.Date.AddMonths(-1);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// One tick before the next UTC midnight, so the range takes in all of today up to
    /// 23:59:59.9999999; the same three periods as From get a value, and the others get null.
    /// </summary>
    public DateTime? To => SelectedExportPeriod.Key switch
    {
        ExportPeriod.Today or ExportPeriod.LastWeek or ExportPeriod.LastMonth => DateTime.UtcNow.Date.AddDays(1)
            .AddTicks(-1),
        _ => null
    };

    public bool IsExportScreenshotsEnabled
    {
        get => isExportScreenshotsEnabled;
        set => SetProperty(ref isExportScreenshotsEnabled, value);
    }

    /// <summary>
    /// False when the list is null or empty.
    /// </summary>
    public bool HasRemovableStorage => (RemovableStorageDevices?.Count ?? 0) > 0;

    public ExportViewModel(MasterPageViewModel masterPageViewModel) : base(masterPageViewModel)
    {
        MediaService = ServiceLocator.ServiceProvider.GetService<MediaService>();
        removableStorageWatcher = ServiceLocator.ServiceProvider.GetService<RemovableStorageWatcher>();
        removableStorageWatcher.DeviceFound += RemovableStorageWatcher_DeviceCollectionChanged;
        removableStorageWatcher.DeviceLost += RemovableStorageWatcher_DeviceCollectionChanged;
        // Fills the list at startup by calling the handler directly; the handler ignores both
        // arguments.
        RemovableStorageWatcher_DeviceCollectionChanged(null, null);

        // Called last so any server-connected hook runs after the services and the watcher are
        // ready.
        Init();
    }

    public override void Dispose()
    {
        removableStorageWatcher.DeviceLost -= RemovableStorageWatcher_DeviceCollectionChanged;
        removableStorageWatcher.DeviceFound -= RemovableStorageWatcher_DeviceCollectionChanged;
        // Stops a running export before the base class detaches from the master.
        CancelExport();
        base.Dispose();
    }

    /// <summary>
    /// IsExporting is reset in the outer finally even when a download fails or is cancelled; any
    /// exception then passes on to the caller.
    /// </summary>
    public async Task Export()
    {
        try
        {
            IsExporting = true;
            ExportProgress = 0;

            // Read once so that changing the selection mid-export does not affect this run.
            var storageDevice = SelectedStorageDevice;
            using var cancellationTokenSource = new CancellationTokenSource();

            try
            {
                // Made visible to CancelExport, then cleared in the inner finally before the using
                // disposes the source.
                exportCancellationTokenSource = cancellationTokenSource;

                var issueReturnIndexFilter = new IssueReturnIndexFilter
                {
                    From = From,
                    To = To,
                    ZoneIds = AppState.Instance.Zone?.ID?.ToString()
                };

                DownloadOperationProgress? doseCsvDownloadProgress = null;
                DownloadOperationProgress? sessionCsvDownloadProgress = null;

                // Only the dose and session CSVs report progress; the issue-return CSV and
                // screenshot tasks do not. When telemetry is off, sessionCsvDownloadProgress stays
                // null and only dose progress is shown.
                var updateExportProgress = () =>
                {
                    if (doseCsvDownloadProgress != null && sessionCsvDownloadProgress != null)
                    {
                        var combinedProgress = DownloadOperationProgress.Combine(
                            doseCsvDownloadProgress,
                            sessionCsvDownloadProgress
                        );

                        ExportProgress = combinedProgress.ProgressPercent;
                    }
                    else if (doseCsvDownloadProgress != null)
                    {
                        ExportProgress = doseCsvDownloadProgress.ProgressPercent;
                    }
                };

                // Given a value before any task starts, so the first report from either download
                // always finds dose progress to use.
                doseCsvDownloadProgress = new DownloadOperationProgress(0, 1);

                var doseCsvDownloadOperationProgressDelegate = new Action<DownloadOperationProgress>(p =>
                {
                    doseCsvDownloadProgress = p;
                    updateExportProgress();
                });

                var exporter = new FileExporter(storageDevice);
                var downloader = new CsvDownloader(Client, exporter);

                var exportTasks = new List<Task>
                {
                    downloader.DownloadIssueReturnCsv(issueReturnIndexFilter, cancellationTokenSource.Token),
                    downloader.DownloadDoseCsv(issueReturnIndexFilter, doseCsvDownloadOperationProgressDelegate,
                        cancellationTokenSource.Token)
                };

                if (AppState.Instance.IsTelemetryEnabled)
                {
                    var telemetrySessionFilter = new TelemetrySessionIndexFilter
                    {
                        From = From,
                        To = To,
                        ZoneId = AppState.Instance.Zone?.ID
                    };

                    // Given a value up front so the session download counts in the combined
                    // progress before it sends its first report.
                    sessionCsvDownloadProgress = new DownloadOperationProgress(0, 1);

                    var sessionCsvDownloadOperationProgressDelegate = new Action<DownloadOperationProgress>(p =>
                    {
                        sessionCsvDownloadProgress = p;
                        updateExportProgress();
                    });

                    exportTasks.Add(downloader.DownloadSessionCsv(telemetrySessionFilter,
                        sessionCsvDownloadOperationProgressDelegate, cancellationTokenSource.Token));
                }

                if (IsExportScreenshotsEnabled)
                {
                    exportTasks.Add(MediaService.MoveScreenshots(storageDevice, cancellationTokenSource.Token));
                }

                // Because of ConfigureAwait(false), IsExporting may be reset, and its notice
                // raised, on a thread-pool thread.
                await Task.WhenAll(exportTasks).ConfigureAwait(false);
            }
            finally
            {
                exportCancellationTokenSource = null;
            }
        }
        finally
        {
            IsExporting = false;
        }
    }

    public void CancelExport()
    {
        // Does nothing when no export is running, since the field is null then.
        exportCancellationTokenSource?.Cancel();
    }

    protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
    {
        base.SendPropertyChanged(propertyName);

        // From and To are computed from the period, so listeners must be told they changed too.
        if (propertyName == nameof(SelectedExportPeriod))
        {
            SendPropertyChanged(nameof(From));
            SendPropertyChanged(nameof(To));
        }

        if (propertyName == nameof(RemovableStorageDevices))
        {
            var storageDevices = RemovableStorageDevices;

            // Keeps the current selection if a device with the same ID is still present, else
            // picks the first device, else null. Setting the selection from here raises its own
            // change notice.
            SelectedStorageDevice =
                storageDevices.FirstOrDefault(m => m.ID == SelectedStorageDevice?.ID)
                ?? storageDevices.FirstOrDefault();

            SendPropertyChanged(nameof(HasRemovableStorage));
        }
    }

    /// <summary>
    /// async void, so every exception is caught and logged here, because no caller awaits it. After
    /// ConfigureAwait(false), the list is set off the calling thread.
    /// </summary>
    private async void RemovableStorageWatcher_DeviceCollectionChanged(object? sender, EventArgs? e)
    {
        try
        {
            var devices = await removableStorageWatcher.GetDevices().ConfigureAwait(false);

            RemovableStorageDevices = devices;
        }
        catch (Exception ex)
        {
            log.Error(m => m("An error occurred when refreshing the removable storage devices list."), ex);
        }
    }

    /// <summary>
    /// The export page does no work that depends on the server status.
    /// </summary>
    protected override void OnServerConnected()
    {
    }

    protected override void OnServerDisconnected()
    {
    }
}
