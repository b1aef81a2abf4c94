/*
 * Maps delimiter-separated paths onto Azure block blobs and lists a folder's blobs as BlobInfo
 * records. The first path segment names the container, and the remaining segments, joined and
 * given a leading delimiter, form the blob name. The stream methods resolve blobs through
 * GetCloudBlockBlob, and only the write path creates a missing container. GetFiles lists with the
 * same leading-delimiter naming, so each Path it returns has the same form as the paths the stream
 * methods take.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QualaNor.BlobStorage.Azure.Extensions;
using QualaNor.BlobStorage.Classes;

namespace QualaNor.BlobStorage.Azure
{
    /// <summary>
    /// https://docs.microsoft.com/en-us/dotnet/api/microsoft.azure.storage.blob.cloudblobcontainer.listblobssegmentedasync?view=azurestorage-9.3.3#Microsoft_Azure_Storage_Blob_CloudBlobContainer_ListBlobsSegmentedAsync_System_String_System_Boolean_Microsoft_Azure_Storage_Blob_BlobListingDetails_System_Nullable_System_Int32__Microsoft_Azure_Storage_Blob_BlobContinuationToken_Microsoft_Azure_Storage_Blob_BlobRequestOptions_Microsoft_Azure_Storage_OperationContext_System_Threading_CancellationToken_
    /// </summary>
    public class AzureBlobStorage : IBlobStorage
    {
        private readonly CloudBlobClient cloudBlobClient;
        private static ILogger log => LogHelper.GetLogger<AzureBlobStorage>();

        public AzureBlobStorage(
            IOptions<BlobStorageOptions> optionsAccessor)
        {
            var options = optionsAccessor.Value;
            // Parse throws on a malformed connection string, so a bad setting fails at
            // construction rather than on first use.
            var account = CloudStorageAccount.Parse(options.ConnectionString);
            this.cloudBlobClient = account.CreateCloudBlobClient();
        }

        public async Task<Stream> OpenRead(string blobPath)
        {
            var blob = await GetCloudBlockBlob(blobPath).ConfigureAwait(false);
            // The container is not created here, so a missing container or blob shows up as a
            // storage error from this call.
            var result = await blob.OpenReadAsync().ConfigureAwait(false);
            return result;
        }

        public async Task<Stream> OpenWrite(string blobPath)
        {
            // Creating the container first lets the first write into a new container succeed.
            var blob = await GetCloudBlockBlob(blobPath, createIfNotExists: true).ConfigureAwait(false);
            var result = await blob.OpenWriteAsync().ConfigureAwait(false);
            return result;
        }

        public async Task<List<BlobInfo>> GetFiles(string folderPath)
        {
            // Stays empty if the container does not exist, so callers get an empty list rather
            // than an error.
            List<BlobInfo> result = Enumerable.Empty<BlobInfo>().ToList();

            var parts = folderPath.Split(BlobPath.DELIMITER);
            // Split always yields at least one element, so this is never null; "docs/a" gives
            // container "docs".
            var containerName = parts.ElementAtOrDefault(0);
            var container = this.cloudBlobClient.GetContainerReference(containerName);

            var exists = await container.ExistsAsync().ConfigureAwait(false);
            if (exists)
            {
                // The prefix has a leading and a trailing delimiter, so "docs/a" lists under
                // "/a/". Blobs stored by GetCloudBlockBlob start with the delimiter, so they
                // share this prefix.
                var folder = string.Join(BlobPath.DELIMITER, parts.Skip(1));
                // With no folder segment, as for "docs", the prefix is the delimiter alone and the
                // whole container is listed.
                var prefix = folder.Length == 0 ? $"{BlobPath.DELIMITER}" : $"{BlobPath.DELIMITER}{folder}{BlobPath.DELIMITER}";
                var list = await container.ListBlobsAsync(prefix).ConfigureAwait(false);

                // Because listing is flat, blobs in deeper subfolders are included too; Path
                // rebuilds the caller's form, e.g. "docs" + "/a/b.txt" gives "docs/a/b.txt".
                result = list
                    .OfType<CloudBlob>()
                    .Select(m => new BlobInfo
                    {
                        Name = m.Name.Split(BlobPath.DELIMITER).LastOrDefault(),
                        Path = containerName + m.Name,
                        Length = m.Properties.Length,
                        DateModified = m.Properties.LastModified
                    })
                    .ToList();
            }

            return result;
        }

        async Task<CloudBlockBlob> GetCloudBlockBlob(
            string blobPath,
            bool createIfNotExists = false)
        {
            var parts = blobPath.Split(BlobPath.DELIMITER);

            var containerName = parts.ElementAtOrDefault(0);
            var container = this.cloudBlobClient.GetContainerReference(containerName);

            if (createIfNotExists)
            {
                await container.CreateIfNotExistsAsync().ConfigureAwait(false);
            }

            // "docs/a/b.txt" gives blob name "/a/b.txt"; a path of just "docs" gives a name that
            // is the delimiter alone.
            var blobName = $"{BlobPath.DELIMITER}{string.Join(BlobPath.DELIMITER, parts.Skip(1))}";
            var result = container.GetBlockBlobReference(blobName);
            return result;
        }
    }
}
