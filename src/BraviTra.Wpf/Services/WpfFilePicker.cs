/*
 * Picks files with the standard WPF open-file dialog and returns them as lazily opened FileData.
 * It also writes FileData bytes straight to their path, while both OpenFile overloads throw
 * NotSupportedException.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Plugin.FilePicker.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BraviTra.Wpf.Services
{
    public class WpfFilePicker : IFilePicker
    {
        private static ILogger log => LogHelper.GetLogger<WpfFilePicker>();

        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var picker = new OpenFileDialog();
            picker.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            if (allowedTypes != null)
            {
                // Entries must alternate description and pattern as the dialog filter expects; for
                // example, {"Images", "*.png"} becomes "Images|*.png".
                picker.Filter = string.Join("|", allowedTypes);
            }

            var result = picker.ShowDialog();

            FileData fileData = null;
            // ShowDialog returns null or false when the user cancels, and both leave fileData
            // null.
            if (result.GetValueOrDefault())
            {
                var fileName = Path.GetFileName(picker.FileName);
                // The stream factory opens the chosen path again on each call, and the dispose
                // callback does nothing.
                fileData = new FileData(picker.FileName, fileName, () => File.OpenRead(picker.FileName), _ => { });
            }

            return Task.FromResult(fileData);
        }

        public async Task<bool> SaveFile(FileData fileToSave)
        {
            try
            {
                using (var sourceStream = new FileStream(fileToSave.FilePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, useAsync: true))
                {
                    await sourceStream.WriteAsync(fileToSave.DataArray, 0, fileToSave.DataArray.Length);
                };
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing folder or denied access, is logged and reported
                // as false instead of thrown.
                log.Warn(m => m("Unable to save file {0} : {1}", fileToSave.FilePath, ex.Message), ex);
                return false;
            }
        }

        public void OpenFile(string fileToOpen)
        {
            throw new NotSupportedException();
        }

        public void OpenFile(FileData fileToOpen)
        {
            throw new NotSupportedException();
        }
    }
}
