using System.IO;
using System.Threading.Tasks;

namespace BraviTra.Core.Services.Storage
{
    /// <summary>
    /// A removable drive, such as a USB stick, that exports are written to. Paths are relative to
    /// the drive's root folder.
    /// </summary>
    public abstract class RemovableStorageDevice
    {
        public string ID { get; set; }

        public string DisplayName { get; set; }

        public string FolderPath { get; set; }

        /// <summary>Creates the file, replacing any file of that name; the caller disposes the stream.</summary>
        public abstract Task<Stream> OpenFileForWrite(string relativeFilePath);

        public abstract Task Delete(string relativeFilePath);

        public override string ToString() => DisplayName;
    }
}
