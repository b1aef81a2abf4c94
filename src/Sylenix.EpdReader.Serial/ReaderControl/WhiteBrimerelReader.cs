/*
 * Control that needs no signalling for a rate change. Initialize raises only DTR, and SetBaudRate
 * sets the requested rate on the port without checking it, then waits 10 ms.
 */
using System.Threading;
using JetBrains.Annotations;
using Sylenix.EpdReader.Serial.Internal;
using Sylenix.IO.Ports.Interfaces;

namespace Sylenix.EpdReader.Serial.ReaderControl;

[UsedImplicitly]
internal class WhiteBrimerelReader :ReaderControlBase
{
    public override uint MaxBaudRate => 115200;

    public override void Initialize(ISerialPort port)
    {
        base.Initialize(port);
        port.DtrEnable = true;
    }

    public override void SetBaudRate(ISerialPort port, uint baudRate)
    {
        port.BaudRate = (int)baudRate;
            Thread.Sleep(10);
    }
}
