/*
 * Stores blobs as files under a root folder read once from the options, returning synchronous file
 * streams wrapped in completed tasks. OpenRead and OpenWrite both map a blob path to a file name
 * through GetFilePath. GetFiles lists files only after IsInsideBlobDirectory confirms that the
 * resolved folder lies within that root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.BlobStorage.Classes;

namespace QualaNor.BlobStorage.File
{
    public class FileBlobStorage : IBlobStorage
    {
        /// <summary>
        /// An empty or null root makes the containment check resolve against the current directory.
        /// </summary>
        private string blobDirectory;

        static ILogger log => LogHelper.GetLogger<FileBlobStorage>();

        public FileBlobStorage(IOptions<BlobStorageOptions> optionsAccessor)
        {
            blobDirectory = optionsAccessor.Value.Path;
        }

        public Task<Stream> OpenRead(string blobPath)
        {
            string filePath = GetFilePath(blobPath);

            // Throws if the mapped file is missing, and the caller must dispose the returned
            // stream.
            var stream = System.IO.File.OpenRead(filePath);
            return Task.FromResult((Stream)stream);
        }

        public Task<Stream> OpenWrite(string blobPath)
        {
            string filePath = GetFilePath(blobPath);

            FileInfo fileInfo = new(filePath);
            DirectoryInfo directoryInfo = fileInfo.Directory;
            // Creates the blob directory on first write so that opening the file does not throw for
            // a missing folder.
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            // FileMode.Create truncates an existing blob, and FileShare.None keeps other opens out
            // until the stream is disposed.
            var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
            return Task.FromResult((Stream)stream);
        }

        public Task<List<BlobInfo>> GetFiles(string folderPath)
        {
            IEnumerable<BlobInfo> infos = Enumerable.Empty<BlobInfo>();
            string folderFullPath = BlobPath.Combine(blobDirectory, folderPath);
            DirectoryInfo directoryInfo = new(folderFullPath);
            // A folder outside the root, or one that does not exist, yields an empty list rather
            // than an exception.
            if (IsInsideBlobDirectory(folderFullPath) && directoryInfo.Exists)
            {
                var fileNames = Directory.EnumerateFiles(folderFullPath, "*", SearchOption.AllDirectories);
                // Path keeps the full file path, not one relative to the root, with platform
                // separators swapped for BlobPath.DELIMITER.
                infos = fileNames
                    .Select(f => new FileInfo(f))
                    .Select(f => new BlobInfo()
                    {
                        Length = f.Length,
                        Name = f.Name,
                        Path = string.Join(BlobPath.DELIMITER.ToString(), f.FullName.Split(Path.DirectorySeparatorChar)),
                        DateModified = f.LastWriteTimeUtc
                    });
            }

            var list = infos.ToList();
            return Task.FromResult(list);
        }

        private bool IsInsideBlobDirectory(string path)
        {
            string root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(string.IsNullOrEmpty(blobDirectory) ? "." : blobDirectory));
            string target = Path.TrimEndingDirectorySeparator(Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path));
            // The appended separator stops a sibling such as /data/blobs2 from passing as inside
            // /data/blobs, and the last clause covers a root like / that keeps its separator after
            // trimming.
            return target.Equals(root, StringComparison.Ordinal)
                || target.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal)
                || (Path.EndsInDirectorySeparator(root) && target.StartsWith(root, StringComparison.Ordinal));
        }

        private string GetFilePath(string blobPath)
        {
            string name = blobPath + ".txt";
            foreach (var c in Path.GetInvalidPathChars().Concat(Path.GetInvalidFileNameChars()))
            {
                // Separators are invalid file-name characters, so the blob path a/b becomes the
                // single name a_b.txt.
                name = name.Replace(c, '_');
            }

            var filePath = BlobPath.Combine(blobDirectory, name);

            return filePath;
        }
    }
}
