using BraviTra.Core.Services.Storage;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace BraviTra.UWP.Services
{
    /// <summary>
    /// Wraps a StorageFile so shared code can use it through IFile without Windows Runtime types.
    /// </summary>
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

        public Task<Stream> OpenWrite()
        {
            // The stream starts at position zero over existing content, so writing fewer bytes
            // than the file holds leaves the old tail in place.
            return file.OpenStreamForWriteAsync();
        }

        public Task Delete()
        {
            return file.DeleteAsync().AsTask();
        }
    }
}
