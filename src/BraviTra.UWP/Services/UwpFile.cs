/*
 * Wraps a StorageFile as an IFile that exposes its name and path. Reads pass straight through,
 * writes truncate the file first, and deletion is returned as a Task.
 */
using BraviTra.Core.Services.Storage;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace BraviTra.UWP.Services
{
    public class UwpFile : IFile
    {
        private readonly StorageFile file;

        public UwpFile(StorageFile file)
        {
            this.file = file;
        }

        public string Name => file.Name;

        public string Path => file.Path;

        public Task<Stream> OpenRead()
        {
            return file.OpenStreamForReadAsync();
        }

        public async Task<Stream> OpenWrite()
        {
            var stream = await file.OpenStreamForWriteAsync();
            // Truncating to zero stops shorter new content from leaving old trailing bytes in the
            // file.
            stream.SetLength(0);
            return stream;
        }

        public Task Delete()
        {
            return file.DeleteAsync().AsTask();
        }
    }
}
