/*
 * Drives an ACT IR22X reader by signalling its baud rate on the modem control lines. DTR is
 * dropped and raised once, then RTS is toggled a number of times looked up for the rate, and only
 * then is the port's own rate changed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Sylenix.EpdReader.Serial.Internal;
using Sylenix.IO.Ports.Interfaces;

namespace Sylenix.EpdReader.Serial.ReaderControl;

internal class ActIr22xReader : ReaderControlBase
{
    public override uint MaxBaudRate => 115200;

    public override void Initialize(ISerialPort port)
    {
        base.Initialize(port);
        port.RtsEnable = true;
        port.DtrEnable = true;
        // Gives the device 100 ms after both lines go high before any rate change follows.
        Thread.Sleep(100);
    }

    /// <summary>
    /// RTS low-high cycles for each supported rate; for example 57600 gives two cycles and 9600
    /// gives none after the DTR toggle.
    /// </summary>
    public readonly Dictionary<uint, int> BaudPulses = new Dictionary<uint, int>()
    {
        { 9600, 0 },
        { 19200, 1 },
        { 57600, 2 },
        { 115200, 3 },
        { 38400, 4 }
    };

    public override void SetBaudRate(ISerialPort port, uint baudRate)
    {
        if (this.BaudPulses.ContainsKey(baudRate))
        {
            var pulses = this.BaudPulses[baudRate];
            port.DtrEnable = false;
            Thread.Sleep(1);
            port.DtrEnable = true;
            Thread.Sleep(1);
            for (int i = 0; i < pulses; i++)
            {
                port.RtsEnable = false;
                Thread.Sleep(1);
                port.RtsEnable = true;
                Thread.Sleep(1);
            }

            port.BaudRate = (int)baudRate;
        }
        else
        {
            // Any rate missing from the table is refused here, before any line is toggled.
            throw new NotSupportedException($"Baudrate of {baudRate} is not supported.");
        }
    }
}
