/*
 * Event data for a removed cache item: key, value, an expiry flag and a notification flag.
 */
using System;

namespace QualaNor.Core.Classes.CachePolicy
{
	public class ItemRemovedEventArgs<T> : EventArgs
	{
		public string Key { get; set; }

		public T Item { get; set; }

		public bool Expired { get; set; }

		public bool SendNotification { get; set; }
	}
}
