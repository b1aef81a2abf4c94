namespace Sylenix.EpdReader.Framing
{
    /// <summary>
    /// Discovery is 0, so an unset FrameType reads as Discovery.
    /// </summary>
    public enum FrameType
    {
        Discovery,
        Command
    }
}
