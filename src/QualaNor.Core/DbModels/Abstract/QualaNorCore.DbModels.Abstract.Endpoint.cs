using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.Abstract;

[JSViewModel]
public abstract class Endpoint : ScopeManagedEntity
{
	/// <summary>
	/// New endpoints start enabled, while logging stays off until it is turned on.
	/// </summary>
	protected Endpoint()
	{
		IsEnabled = true;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the endpoint is enabled.
	/// </summary>
	[Display(nameof(LocalizedText.Endpoint_IsEnabled), typeof(LocalizedText))]
	public bool IsEnabled { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether logging is enabled.
	/// </summary>
	[Display(nameof(LocalizedText.Endpoint_IsLoggingEnabled), typeof(LocalizedText))]
	public bool IsLoggingEnabled { get; set; }
}
