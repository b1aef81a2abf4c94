/*
 * Extension methods that drain Azure's segmented listing calls into one in-memory list. Each
 * method starts with no continuation token, requests a segment, appends its results and repeats
 * with the returned token until the service returns none. The whole listing is gathered before
 * returning.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaNor.BlobStorage.Azure.Extensions
{
    /// <summary>
    /// Support for "ContinuationToken" which is used when blob listing exceeds 5000.
    /// </summary>
    public static class ContinuationExtensions
    {
        public static async Task<List<IListBlobItem>> ListBlobsAsync(
            this CloudBlobContainer container,
            string? prefix = null)
        {
            var result = new List<IListBlobItem>();

            // A null token asks for the first segment.
            BlobContinuationToken? token = null;
            var options = new BlobRequestOptions();
            var operationContext = new OperationContext();

            do
            {
                // Flat listing returns blobs at every depth under the prefix instead of directory
                // entries. The details also bring in snapshots and uncommitted blobs, so one name
                // can appear more than once. A null maxResults leaves the segment size to the
                // service.
                var response = await container.ListBlobsSegmentedAsync(
                    prefix ?? string.Empty,
                    useFlatBlobListing: true,
                    blobListingDetails: BlobListingDetails.Copy | BlobListingDetails.Metadata | BlobListingDetails.Snapshots | BlobListingDetails.UncommittedBlobs,
                    maxResults: null,
                    currentToken: token,
                    options: options,
                    operationContext: operationContext).ConfigureAwait(false);

                // The service returns a null token on the last segment, which ends the loop.
                token = response.ContinuationToken;
                result.AddRange(response.Results);
            }
            while (token != null);

            return result;
        }

        public static async Task<List<CloudBlobContainer>> ListContainersAsync(
            this CloudBlobClient client,
            string prefix = null)
        {
            var result = new List<CloudBlobContainer>();

            BlobContinuationToken? token = null;
            var options = new BlobRequestOptions();
            var operationContext = new OperationContext();

            do
            {
                // Same paging loop as for blobs, with container metadata included in each result.
                var response = await client.ListContainersSegmentedAsync(
                    prefix ?? string.Empty,
                    detailsIncluded: ContainerListingDetails.Metadata,
                    maxResults: null,
                    currentToken: token,
                    options: options,
                    operationContext: operationContext).ConfigureAwait(false);

                token = response.ContinuationToken;
                result.AddRange(response.Results);
            }
            while (token != null);

            return result;
        }
    }
}
