namespace Sylenix.EpdReader.Framing
{
    /// <summary>
    /// Discovery is 0, so an unset FrameType reads as Discovery.
    /// </summary>
    public enum FrameType
    {
        Discovery,
        Command,

        // Discovery framing is the TruDose form, which Mk2 keeps for its whole session; a TruDose
        // session switches to the reliable (command) form.
        TruDose = Discovery,
        Mk2 = Command,
        Reliable = Command
    }
}
