/*
 * Builds the FrameData and Session objects for command, connect, disconnect and discovery frames.
 * Each builder picks a ControlMessageId and optionally attaches session data. It then wraps the
 * session in FrameData addressed to a serial number.
 */
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.EpdReader.SessionLayer.Models;
using System;

namespace Sylenix.EpdReader.Serialization
{
    public static class FrameBuilder
    {
        /// <summary>
        /// Equals 0xFFFFFF, the largest value that fits in a three-byte address.
        /// </summary>
        private const uint BROADCAST_SERIAL_NO = 16777215;

        /// <summary>
        /// Wraps all given commands in a single Data session.
        /// </summary>
        internal static Session CreateCommand(params Command[] command)
        {
            var sessionControl = new ControlMessage(ControlMessageId.Data);

            var commandSession = new Session(sessionControl)
            {
                Data = new CommandSessionData(command)
            };

            return commandSession;
        }

        internal static FrameData CreateConnectFrame(uint serialNumber, uint baudRate, EpdGeneration epdType, bool isAwaitingRemoval = false)
        {
            Session session = null;

            // Only a TruDose device that is not awaiting removal gets its address and baud rate in
            // the connect data. Every other case sends a bare Connect control message.
            if (epdType == EpdGeneration.TruDose && !isAwaitingRemoval)
            {
                var sessionControl = new ControlMessage(ControlMessageId.Connect);
                session = new Session(sessionControl)
                {
                    Data = new ConnectSessionData()
                    {
                        Address = serialNumber,
                        BaudRate = baudRate
                    }
                };
            }
            else
            {
                var sessionControl = new ControlMessage(ControlMessageId.Connect);
                session = new Session(sessionControl);
            }

            var frameData = new FrameData(serialNumber, session);

            return frameData;
        }

        internal static FrameData CreateDisconnectFrame(EpdGeneration epdGeneration, uint serialNumber, AlarmConfigOptions alarmConfig, AlarmPattern alarmPattern, TimeSpan duration)
        {
            Session session = null;
            // Clamps the duration to 0 through 60 seconds; 6000 / 100 is integer division giving
            // 60.
            var fixedDuration = Math.Min(Math.Max(duration.TotalSeconds, 0), 6000 / 100);
            // Adding 0.05 before the truncating cast rounds to the nearest tenth. For example,
            // 2.36 s gives 24.1, stored as 24; 2.34 s gives 23.9, stored as 23; 60 s gives 600.
            var endDurationMts = (ushort)(((fixedDuration) + 0.05) * 10); // Resolution of 100ms, rounded to nearest, up to a maximum of 60s

            // Mk2 devices receive the end-session settings as a Write_EndSession command inside a
            // Data session. Other generations receive them as EndSession control data.
            if (epdGeneration == EpdGeneration.Mk2)
            {
                var command = new Command(CommandId.Write_EndSession, Mk2WriteEndSessionRequest.FromAlarmConfig(alarmConfig, alarmPattern, endDurationMts));

                session = FrameBuilder.CreateCommand(command);
            }
            else
            {
                var sessionControl = new ControlMessage(ControlMessageId.EndSession);

                session = new Session(sessionControl)
                {
                    Data = EndSessionData.FromAlarmConfig(alarmConfig, alarmPattern, endDurationMts)
                };
            }

            var frameData = new FrameData(serialNumber, session);

            return frameData;
        }

        internal static FrameData CreateDiscoveryFrame()
        {
            var sessionControl = new ControlMessage(ControlMessageId.Connect);
            var connectSession = new Session(sessionControl);
            // Addressed to the broadcast serial number with a bare Connect message and no session
            // data.
            var frameData = new FrameData(BROADCAST_SERIAL_NO, connectSession);

            return frameData;
        }
    }
}
