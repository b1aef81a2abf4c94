/*
 * Reports whether a storage folder sits on an optical drive by looking up the drive type of its
 * path's root.
 */
using System;
using System.IO;
using Windows.Storage;

namespace BraviTra.Services.Win10.Extensions
{
    public static class StorageFolderExtensions
    {
        public static bool IsCdRomDrive(this StorageFolder storageFolder)
        {
            ArgumentNullException.ThrowIfNull(storageFolder);

            try
            {
                // A folder with an empty path cannot be mapped to a drive, so it gives false.
                if (string.IsNullOrEmpty(storageFolder.Path))
                    return false;

                var rootPath = Path.GetPathRoot(storageFolder.Path);
                if (string.IsNullOrEmpty(rootPath))
                    return false;

                var driveInfo = new DriveInfo(rootPath);
                return driveInfo.DriveType == DriveType.CDRom;
            }
            catch
            {
                // Any failure in resolving the root or drive gives false instead of an exception;
                // only a null folder throws.
                return false;
            }
        }
    }
}
