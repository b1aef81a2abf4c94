using System;

namespace QualaNor.DataIntegration.DbModels.Abstractions
{
	/// <summary>
	/// A row of the integration database, keyed by a Guid.
	/// </summary>
	public abstract class DbEntity
	{
		public Guid ID { get; set; }
	}
}
