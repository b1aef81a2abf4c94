/*
 * Reader state flags. Discovery and session can be set together, and Idle means neither.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Enums
{
	[Flags]
	public enum DmcReaderState
	{
		Idle = 0x00,
		InDiscovery = 0x01,
		InSession = 0x02,
	}
}
