/*
 * Asynchronous blob access: opening a blob by path as a stream to read or write, and listing a
 * folder's blobs as BlobInfo entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using QualaNor.BlobStorage.Classes;

namespace QualaNor.BlobStorage
{
	public interface IBlobStorage
	{
		Task<Stream> OpenRead(string blobPath);
		Task<Stream> OpenWrite(string blobPath);
		Task<List<BlobInfo>> GetFiles(string folderPath);
	}
}
