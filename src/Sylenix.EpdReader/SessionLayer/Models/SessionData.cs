namespace Sylenix.EpdReader.SessionLayer.Models
{
    /// <summary>
    ///     Represents the message content of a <see cref="Session" />
    ///     <para />
    ///     Abstract type for all message types
    /// </summary>
    public abstract class SessionData
    {
    }
}
