/*
 * File abstraction with a name, a path, asynchronous read and write streams, and deletion.
 */
using System.IO;
using System.Threading.Tasks;

namespace BraviTra.Core.Services.Storage;

public interface IFile
{
    Task<Stream> OpenRead();

    Task<Stream> OpenWrite();

    Task Delete();

    string Name { get; }

    string Path { get; }
}
