// Stand-in for Plugin.FilePicker: no file dialog here, so picking ends as if cancelled; a host registers its own IFilePicker.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData
    {
        private readonly Func<Stream> streamGetter;

        /// <summary>
        /// The dispose callback is ignored and FileData has no Dispose here, unlike the library's
        /// FileData, which calls that callback when disposed.
        /// </summary>
        public FileData(string filePath, string fileName, Func<Stream> streamGetter, Action<bool> dispose = null)
        {
            FilePath = filePath;
            FileName = fileName;
            this.streamGetter = streamGetter;
        }

        public string FilePath { get; }
        public string FileName { get; }

        public byte[] DataArray
        {
            get
            {
                using var stream = streamGetter();
                using var memory = new MemoryStream();
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new NoFilePicker();

        private class NoFilePicker : IFilePicker
        {
            public Task<FileData> PickFile(string[] allowedTypes = null) => Task.FromResult<FileData>(null);
        }
    }
}
