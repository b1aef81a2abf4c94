namespace Sylenix.IO.Bluetooth.BleuIo.Constants;

/// <summary>
/// Event codes of the dongle's verbose output: the key of an event line, for example 777 for a
/// notification. GAP events count up from 0x100 and GATT client events from 0x300.
/// </summary>
public enum BleuIoEvent
{
	NoEvent = 0,
	ConnectionEstablished = 0x100,
	DisconnectionEvent = 0x102,
	PairingCompleted = 0x109,
	PasskeyRequest = 0x10C,
	ServiceFoundDuringBrowsingProcedure = 0x300,
	BrowsingProcedureCompleted = 0x301,
	ReadAttributeValueCompleted = 0x307,
	WriteAttributeValueCompleted = 0x308,
	ValueNotificationReceived = 0x309,
	ValueIndicationReceived = 0x30A
}
