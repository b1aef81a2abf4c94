namespace BraviTra.Pages.DetailPages.SettingsPages;

using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Microsoft.Extensions.Logging;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

public partial class DiagnosticsSettingsPage
{
	/// <summary>
	/// Bound menu options for the top-level log-level picker. Order matches the underlying
	/// MEL <see cref="LogLevel"/> declaration so picker rows display in the same canonical order.
	/// </summary>
	private static readonly List<KeyValuePair<LogLevel, string>> LOG_LEVEL_OPTIONS = Enum.GetValues(typeof(LogLevel)).Cast<LogLevel>().ToDictionary(t => t, m => m switch {
		LogLevel.Trace => LocalizedText.LogLevel_Trace,
		LogLevel.Debug => LocalizedText.LogLevel_Debug,
		LogLevel.Information => LocalizedText.LogLevel_Information,
		LogLevel.Warning => LocalizedText.LogLevel_Warning,
		LogLevel.Error => LocalizedText.LogLevel_Error,
		LogLevel.Critical => LocalizedText.LogLevel_Critical,
		LogLevel.None => LocalizedText.LogLevel_None,

		_ => throw new NotSupportedException($"Localization of {nameof(LogLevel)}.{m.ToDisplayString()} isn't supported.")
	}).ToList();
}
