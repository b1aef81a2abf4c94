/*
 * Abstract contract for saving image bytes and listing files, both by relative path; subclasses
 * implement it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BraviTra.Core.Services.Storage;

namespace BraviTra.Core.Services
{
    public abstract class FileService
    {
        public abstract Task SaveImageFromBytes(byte[] bytes, string relativeFilePath);
        public abstract Task<IReadOnlyCollection<IFile>> GetFiles(string relativeDirectoryPath);
    }
}
