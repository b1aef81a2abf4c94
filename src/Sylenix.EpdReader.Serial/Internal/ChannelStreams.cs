/*
 * Owns a linked pair of channel streams: the transmit stream is built with null and then passed
 * into the receive stream's constructor. Dispose releases the receive stream first.
 */
using System;
using QualaNor.Providers.IO;

namespace Sylenix.EpdReader.Serial.Internal;

internal class ChannelStreams :IDisposable
{
    public ChannelStreams()
    {
        TransmitStream = new ChannelStream(null);
            ReceiveStream = new ChannelStream (TransmitStream);
    }
        
    public void Dispose()
    {
        ReceiveStream.Dispose();
        TransmitStream.Dispose();
    }

    public ChannelStream ReceiveStream { get; }
    public ChannelStream TransmitStream { get; }
}
