/*
 * Pair of FIFO streams marked obsolete in favour of ChannelStreams. Unlike that class, the receive
 * stream is built first and passed into the transmit stream's constructor.
 */
using System;
using QualaNor.Providers.IO;

namespace Sylenix.EpdReader.Serial.Internal;

[Obsolete("FifoStreams is deprecated, please use ChannelStreams instead.")]
internal class FifoStreams:IDisposable
{
    public FifoStreams()
    {
        this.ReceiveStream = new FifoStream(null);
        this.TransmitStream = new FifoStream (ReceiveStream);
    }
        
    public void Dispose()
    {
        this.ReceiveStream.Dispose();
        this.TransmitStream.Dispose();
    }

    public FifoStream ReceiveStream { get; }
    public FifoStream TransmitStream { get; }
}
