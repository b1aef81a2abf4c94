namespace QualaNor.Modules.IssueReturn.Helpers;

/// <summary>
/// Tells whether the dose features are in use under the current licence.
/// </summary>
public interface IDoseManager
{
	bool IsDoseSupported();
}
