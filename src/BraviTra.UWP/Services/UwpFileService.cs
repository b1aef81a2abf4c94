/*
 * Lists and saves files in the Pictures library, with every path taken relative to that library.
 * GetFiles opens the folder, or creates it if missing, and wraps each file in it as a UwpFile.
 * SaveImageFromBytes replaces any existing file and then writes the bytes.
 */
using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace BraviTra.UWP.Services
{
    public class UwpFileService : FileService
    {
        public override async Task<IReadOnlyCollection<IFile>> GetFiles(string relativeDirectoryPath) {
            // Because of OpenIfExists, a directory that does not exist yet is created, so listing
            // it returns an empty array instead of failing.
            StorageFolder targetFolder  = await KnownFolders.PicturesLibrary.CreateFolderAsync(relativeDirectoryPath, CreationCollisionOption.OpenIfExists);
            var files = await targetFolder.GetFilesAsync();
            return files.Select(m => new UwpFile(m)).ToArray();
        }

        public override async Task SaveImageFromBytes(byte[] bytes, string relativeFilePath)
        {
            var file = await KnownFolders.PicturesLibrary.CreateFileAsync(relativeFilePath, CreationCollisionOption.ReplaceExisting);
            using (Stream stream = await file.OpenStreamForWriteAsync().ConfigureAwait(false))
            {
                // The file was just created with ReplaceExisting, so it is empty and seeking to
                // the end leaves the position at 0.
                stream.Seek(0, SeekOrigin.End);
                await stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            }
        }
    }
}
