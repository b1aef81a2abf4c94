namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Beep mode the reader plays when a dosemeter session ends.
    /// </summary>
    public enum DosemeterBeep
    {
        None,
        Success,
        Fail
    }
}
