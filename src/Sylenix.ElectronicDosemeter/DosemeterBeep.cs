namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Beep mode the reader plays when a dosemeter session ends.
    /// </summary>
    public enum DosemeterBeep
    {
        None,
        Success,
        Fail,

        // Other names the readers and the client use: a success beep is short, a failure beep
        // is the longer alarm.
        Off = None,
        Short = None,
        Ok = Success,
        Intermittent = Success,
        Slow = Success,
        Error = Fail,
        Solid = Fail
    }
}
