using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.DataIntegration;

/// <summary>
/// Processes the imports for one entity type of the model.
/// </summary>
public interface IDbSetIntegrationProcessor
{
    IEntityType EntityType { get; }
    Type EntityClrType { get; }

    /// <summary>
    /// This is the method with process all the data for a single entity
    /// </summary>
    Task Process(CancellationToken cancellationToken);
}
