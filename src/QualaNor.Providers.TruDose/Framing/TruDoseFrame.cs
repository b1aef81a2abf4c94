namespace QualaNor.Providers.TruDose.Framing
{
    /// <summary>
    /// The body of an announce packet; the packet's frame type picks the concrete layout.
    /// </summary>
    public abstract class TruDoseFrame
    {
    }
}
