using System;
using System.ComponentModel;
using BraviTra.Core;

namespace BraviTra.Controls;

/// <summary>
/// A Settings.PropertyChanged handler that holds its control only weakly: once the control is
/// collected, the next change removes the handler.
/// </summary>
internal static class WeakSettingsHandler
{
	public static PropertyChangedEventHandler Create<TControl>(TControl control, Action<TControl, object, PropertyChangedEventArgs> onChanged)
		where TControl : class
	{
		var reference = new WeakReference<TControl>(control);
		PropertyChangedEventHandler handler = null;
		handler = (sender, e) =>
		{
			if (reference.TryGetTarget(out var target))
				onChanged(target, sender, e);
			else
				Settings.Instance.PropertyChanged -= handler;
		};
		return handler;
	}
}
