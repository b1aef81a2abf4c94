using QualaNor.Authentication;

namespace QualaNor.Core.Database.Configuration.Abstractions
{
	/// <summary>
	/// A context whose scoped sets show only what its Auth may see.
	/// </summary>
	public interface IScopedDbContext
	{
		IAuthContext Auth { get; }
	}
}
