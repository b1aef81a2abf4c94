/*
 * Wraps a FileInfo as a storage IFile, exposing its name and full path and running synchronous
 * file operations behind already-completed tasks.
 */
using BraviTra.Core.Services.Storage;
using System.IO;
using System.Threading.Tasks;

namespace BraviTra.Wpf.Services
{
    public class WpfFile : IFile
    {
        private readonly FileInfo file;

        public WpfFile(FileInfo file)
        {
            this.file = file;
        }

        public string Name => this.file.Name;

        public string Path => this.file.FullName;

        public Task<Stream> OpenRead()
        {
            return Task.FromResult(this.file.OpenRead() as Stream);
        }

        public Task<Stream> OpenWrite()
        {
            // FileMode.Create truncates an existing file or creates a new one, and the caller must
            // dispose the returned stream.
            return Task.FromResult(this.file.Open(FileMode.Create, FileAccess.Write) as Stream);
        }

        public Task Delete()
        {
            this.file.Delete();
            return Task.CompletedTask;
        }
    }
}
