/*
 * Fixed-rate control: Initialize raises RTS and DTR after opening. SetBaudRate accepts only 9600
 * and does not touch the port; any other value throws NotSupportedException.
 */
using System;
using Sylenix.EpdReader.Serial.Internal;
using Sylenix.IO.Ports.Interfaces;

namespace Sylenix.EpdReader.Serial.ReaderControl;

internal class GenericReader : ReaderControlBase
{

    public override uint MaxBaudRate => 9600;

    public override void Initialize(ISerialPort port)
    {
        base.Initialize(port);
        port.RtsEnable = true;
        port.DtrEnable = true;
    }


    public override void SetBaudRate(ISerialPort port, uint baudRate)
    {
        if (baudRate != this.MaxBaudRate)
        {
            throw new NotSupportedException($"Baudrate of {baudRate} is not supported. {this.MaxBaudRate} only");
        }
    }
}
