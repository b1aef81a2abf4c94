/*
 * Flag bits for a DMC unit's run state; InRun is another name for RunMode.
 */
using System;

namespace QualaNor.SensorTypes.Dmc;

[Flags]
public enum DmcDeviceStatus: UInt32
{
   None = 0x00000000,
   AutonomousMode = 0x00800000,
   RunMode = 0x01000000,
   InRun = RunMode,
}
