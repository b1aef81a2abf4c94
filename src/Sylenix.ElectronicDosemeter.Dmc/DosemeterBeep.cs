using System;

namespace Sylenix.ElectronicDosemeter.Dmc;

/// <summary>
/// Short is zero, so HasFlag(Short) is always true. Short means neither Slow nor Solid is set.
/// </summary>
[Flags]
public enum DosemeterBeep
{
    /// <summary>
    /// One Beep.
    /// </summary>
    Short = 0,
    
    /// <summary>
    /// Fast(ish) beeping for 2 seconds.
    /// </summary>
    Slow = 2,
        
    /// <summary>
    /// Constant short beeping indefinitely.
    /// </summary>
    Solid = 1
}
