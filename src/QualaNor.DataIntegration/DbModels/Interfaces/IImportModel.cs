/*
 * Requires implementers to expose a readable and writable Guid identifier.
 */
namespace QualaNor.DataIntegration.DbModels.Interfaces;

public interface IImportModel
{
    Guid ID { get; set; }
}
