using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace QualaNor.TableStorage.Extensions
{
    /// <summary>
    /// Disk usage helpers for the storages that keep their data in folders.
    /// </summary>
    public static class FileSystemExtensions
    {
        /// <summary>
        /// The capacity of the disk that holds the path.
        /// </summary>
        public static long GetTotalDiskCapacityBytes(this IFileSystem fileSystem, string path)
        {
            var root = fileSystem.Path.GetPathRoot(fileSystem.Path.GetFullPath(path));
            return fileSystem.DriveInfo.New(root).TotalSize;
        }

        /// <summary>
        /// The size of all files under the folder; 0 when it does not exist.
        /// </summary>
        public static long CalculateDirectorySize(this IFileSystem fileSystem, string directoryPath)
        {
            if (!fileSystem.Directory.Exists(directoryPath))
                return 0;

            return fileSystem.DirectoryInfo.New(directoryPath)
                             .EnumerateFiles("*", SearchOption.AllDirectories)
                             .Sum(file => file.Length);
        }

        public static long CalculateDirectorySize(this IFileSystem fileSystem, IEnumerable<string> directoryPaths)
        {
            return directoryPaths.Sum(fileSystem.CalculateDirectorySize);
        }

        /// <summary>
        /// The oldest dated folder under the folders: data is kept in year/month[/day] folders
        /// ("2024/03/05"), and the lowest of those levels is what is deleted at once. Returns null
        /// when there is none.
        /// </summary>
        public static IDirectoryInfo GetDirectoryToDelete(this IFileSystem fileSystem, IEnumerable<string> directoryPaths)
        {
            IDirectoryInfo oldest = null;
            string oldestKey = null;

            foreach (var root in directoryPaths.Where(fileSystem.Directory.Exists))
            {
                foreach (var directory in fileSystem.DirectoryInfo.New(root).EnumerateDirectories("*", SearchOption.AllDirectories))
                {
                    var key = fileSystem.Path.GetRelativePath(root, directory.FullName).Replace('\\', '/');
                    if (!key.Split('/').All(IsDated) || directory.EnumerateDirectories().Any(child => IsDated(child.Name)))
                        continue;

                    if (oldestKey == null || string.CompareOrdinal(key, oldestKey) < 0)
                    {
                        oldest = directory;
                        oldestKey = key;
                    }
                }
            }

            return oldest;
        }

        private static bool IsDated(string name) => name.Length > 0 && name.All(char.IsDigit);
    }
}
