/*
 * Deletes and creates files on a removable device. Each call looks up the folder again from
 * FolderPath and then finds the file relative to it.
 */
using BraviTra.Core.Services.Storage;
using System;
using System.Threading.Tasks;
using System.IO;
using Windows.Storage;
using Windows.Storage.Streams;

namespace BraviTra.UWP.Services
{
    public class UwpRemovableStorageDevice : RemovableStorageDevice
    {
        public override async Task Delete(string relativeFilePath)
        {
            var folder = await StorageFolder.GetFolderFromPathAsync(this.FolderPath);
            var file = await folder.GetFileAsync(relativeFilePath);
            await file.DeleteAsync();
        }

        public override async Task<Stream> OpenFileForWrite(string relativeFilePath)
        {
            var folder = await StorageFolder.GetFolderFromPathAsync(this.FolderPath);
            var file = await folder.CreateFileAsync(relativeFilePath, CreationCollisionOption.ReplaceExisting);
            // ReplaceExisting gives an empty file, and the read-write handle lets other readers
            // and writers open it too. The caller owns the returned .NET Stream.
            var stream = await file.OpenAsync(FileAccessMode.ReadWrite, StorageOpenOptions.AllowReadersAndWriters);
            return stream.AsStreamForWrite();
        }
    }
}
