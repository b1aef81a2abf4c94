/*
 * Pairs a changed entity with its pre-save copy and property changes; subscriptions test both
 * copies against their filter.
 */
using Sylenix.CS.EventArguments;
using System.Collections.Generic;

namespace Sylenix.Observable.EventArguments
{
	public class DbEntityModifiedEventArgs
	{
		public object Entity { get; set; }
		public object OriginalEntity { get; set; }
		public List<PropertyChangingEventArgs> ModifiedProperties { get; set; }

	}
}
