/*
 * Frames a settings command as CRC8, device id, a reserved byte and an Action code, followed by a
 * payload whose class BinarySerialization picks from Action.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal sealed class SettingsMessage : RadFlashMessage
{
	[FieldOrder( 1 )]
	public byte DeviceId { get; set; } = 0x50;

	[FieldOrder( 2 )]
	public byte Reserved1 { get; set; }

	[FieldOrder( 3 )]
	public RadFlashSettingsType Action { get; set; }

	/// <summary>
	/// Each Subtype maps an Action value to a frame class. OneWay binding stops serialisation from
	/// setting Action from the frame's type, so callers must set Action to match Frame. Actions
	/// such as ResetDose have no mapping.
	/// </summary>
	[FieldOrder( 4 )]
	[Subtype( nameof( Action ), RadFlashSettingsType.Thresholds, typeof( ThresholdsFrame ), BindingMode = BindingMode.OneWay )]
	[Subtype( nameof( Action ), RadFlashSettingsType.DateAndTime, typeof( DateTimeFrame ), BindingMode = BindingMode.OneWay )]
	[Subtype( nameof( Action ), RadFlashSettingsType.HistoryStep, typeof( HistoryStepFrame ), BindingMode = BindingMode.OneWay )]
	[Subtype( nameof( Action ), RadFlashSettingsType.GeneralSettings, typeof( GeneralSettingsFrame ), BindingMode = BindingMode.OneWay )]
	public IRadFlashSettingsFrame? Frame { get; set; }
}
