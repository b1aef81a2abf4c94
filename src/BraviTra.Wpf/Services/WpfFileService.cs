/*
 * Stores and lists images under the current user's Pictures folder, resolving each relative path
 * against it.
 */
using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BraviTra.Wpf.Services
{
    public class WpfFileService : FileService
    {
        private static readonly string PICTURES_FOLDER_PATH = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);

        public override async Task SaveImageFromBytes(byte[] bytes, string relativeFilePath)
        {
            var filePath = Path.Combine(PICTURES_FOLDER_PATH, relativeFilePath);
            var directory = new FileInfo(filePath).DirectoryName;
            // Creates any missing parent folders and does nothing if they exist; for example,
            // "trips/a.jpg" creates Pictures\trips first.
            Directory.CreateDirectory(directory);
            using (var sourceStream = File.Create(filePath, bufferSize: 16 * 1024, FileOptions.None))
            {
                // File.Create truncates an existing file, so this seek leaves the position at 0
                // and the bytes replace any old content.
                sourceStream.Seek(0, SeekOrigin.End);
                await sourceStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            }
        }

        public override Task<IReadOnlyCollection<IFile>> GetFiles(string relativeDirectoryPath)
        {
            var directory = new DirectoryInfo(Path.Combine(PICTURES_FOLDER_PATH, relativeDirectoryPath));

            // A missing folder yields an empty array instead of an exception, and only files
            // directly inside the folder are listed.
            var files = directory.Exists ? directory.GetFiles() : Enumerable.Empty<FileInfo>();

            return Task.FromResult((IReadOnlyCollection<IFile>)files.Select(m => new WpfFile(m)).ToArray());
        }
    }
}
