/*
 * Exposes the telemetry filter mode and signal-strength filter value, with change notifications
 * through INotifyPropertyChanged.
 */
using QualaNor.Client.Shared.Enums;
using System.ComponentModel;

namespace BraviTra.Telemetry.Interfaces
{
	public interface ITelemetryFilterSettings : INotifyPropertyChanged
	{
		public TelemetryFilterMode TelemetryFilterMode { get; }
		public int TelemetrySignalStrengthFilter { get; }
	}
}
