using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Database.SavePipeline;

/// <summary>
/// Represents the next delegate in the save pipeline.
/// Calling it passes control to the next middleware or the final save operation.
/// </summary>
public delegate ValueTask<int> SaveChangesDelegate(CancellationToken cancellationToken);
