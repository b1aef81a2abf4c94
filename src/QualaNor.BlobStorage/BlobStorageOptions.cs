/*
 * Settings for a blob storage: a type name, a connection string and a path.
 */
namespace QualaNor.BlobStorage
{
	public class BlobStorageOptions
	{
		public string TypeName { get; set; }
		public string ConnectionString { get; set; }
		public string Path { get; set; }
	}
}
