/*
 * Screenshots are taken with the camera and saved as PNG files in the file service's Screenshots
 * folder. They are later copied to a removable drive and deleted locally. Every capture and every
 * move ends by recounting the folder, so ScreenshotCount follows the files on disk. IsLoading is
 * true only while a move runs.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BraviTra.Core.Services.Storage;
using Microsoft.Extensions.Logging;
using Sylenix.CS.Models;
using Sylenix.Logging;

namespace BraviTra.Core.Services
{
    /// <summary>
    /// Takes screenshots into the screenshots folder of the file service and moves them to a
    /// removable drive on export.
    /// </summary>
    public class MediaService : NotifyPropertyChanged
    {
        private const string SCREENSHOTS_FOLDER = "Screenshots";
        private static ILogger log => LogHelper.GetLogger<MediaService>();

        private readonly IScreenshotCamera camera;
        private readonly FileService fileService;
        private int? screenshotCount;
        private bool isLoading;

        public MediaService(IScreenshotCamera camera, FileService fileService)
        {
            this.camera = camera;
            this.fileService = fileService;
            // The first count is started without awaiting it. UpdateScreenshotCount catches and
            // logs its own errors, so the discarded task cannot fault.
            _ = UpdateScreenshotCount();
        }

        /// <summary>Null until counted, or when there is no file service to count with.</summary>
        public int? ScreenshotCount
        {
            get => screenshotCount;
            private set => SetProperty(ref screenshotCount, value);
        }

        public bool IsLoading
        {
            get => isLoading;
            private set => SetProperty(ref isLoading, value);
        }

        public async Task CaptureAndSaveScreenshot()
        {
            var bytes = await camera.CaptureAsync().ConfigureAwait(false);
            // File names have a resolution of one second, so two captures in the same second get
            // the same name.
            await fileService.SaveImageFromBytes(bytes, Path.Combine(SCREENSHOTS_FOLDER, $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png")).ConfigureAwait(false);
            await UpdateScreenshotCount().ConfigureAwait(false);
        }

        /// <summary>
        /// Copies each screenshot to the drive's screenshots folder and deletes it here once copied;
        /// a cancelled move leaves the rest in place.
        /// </summary>
        public async Task MoveScreenshots(RemovableStorageDevice storageDevice, CancellationToken cancellationToken)
        {
            IsLoading = true;
            try
            {
                foreach (var file in await fileService.GetFiles(SCREENSHOTS_FOLDER).ConfigureAwait(false))
                {
                    // Cancellation is checked before each file. Files that have not been reached
                    // yet stay in the local folder.
                    cancellationToken.ThrowIfCancellationRequested();
                    using (var source = await file.OpenRead().ConfigureAwait(false))
                    using (var destination = await storageDevice.OpenFileForWrite(Path.Combine(SCREENSHOTS_FOLDER, file.Name)).ConfigureAwait(false))
                    {
                        // If a copy is cancelled partway, this throws before the delete, so the
                        // source file is kept.
                        await source.CopyToAsync(destination, cancellationToken).ConfigureAwait(false);
                    }

                    // The delete runs only after both streams are disposed, so the local copy is
                    // removed only once the drive's file has been written and closed.
                    await file.Delete().ConfigureAwait(false);
                }
            }
            finally
            {
                // This runs after a failure or cancellation as well, so the busy flag is cleared
                // and the count reflects any files already moved.
                IsLoading = false;
                await UpdateScreenshotCount().ConfigureAwait(false);
            }
        }

        private async Task UpdateScreenshotCount()
        {
            try
            {
                // If counting fails, the old count is kept and only a warning is logged.
                ScreenshotCount = fileService is null ? null : (await fileService.GetFiles(SCREENSHOTS_FOLDER).ConfigureAwait(false)).Count;
            }
            catch (Exception ex)
            {
                log.Warn(m => m("Unable to count the screenshots."), ex);
            }
        }
    }
}
