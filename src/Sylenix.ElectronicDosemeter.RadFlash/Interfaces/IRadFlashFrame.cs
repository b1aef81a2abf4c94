namespace Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

/// <summary>
/// A frame carried by a status or announce message; the message's data type picks the class.
/// </summary>
public interface IRadFlashFrame
{
}

/// <summary>
/// A frame carried by a settings message; the message's action picks the class.
/// </summary>
public interface IRadFlashSettingsFrame
{
}
