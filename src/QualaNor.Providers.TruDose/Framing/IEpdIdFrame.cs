/*
 * Lets code read or set the device id on any frame that carries one.
 */
namespace QualaNor.Providers.TruDose.Framing
{
    public interface IEpdIdFrame
    {
        uint EpdId { get; set; }
    }
}
