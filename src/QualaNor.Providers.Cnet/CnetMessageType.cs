/*
 * Assigns numeric codes to CNET message kinds and, through the Provider attribute, names the
 * provider type meant to decode each kind. SerialPort and CNETStatus have no provider attribute.
 * EPD2 and TWP share EpdLongProvider, while EPD2_short uses EpdProvider.
 */
using QualaNor.Providers.Cnet.Internal;
using QualaNor.Providers.Cnet.Attributes;
using QualaNor.Providers.Epd;
using QualaNor.Providers.Dmc;
using QualaNor.Providers.Ams4;
using QualaNor.Providers.Wam500;
using QualaNor.Providers.Rpc1000;
using QualaNor.Providers.Arm1000;

namespace QualaNor.Providers.Cnet
{
	public enum CnetMessageType
	{
		SerialPort = 0x0001,
		CNETStatus = 0x0005,
		/// <summary>
		/// Two codes may name the same provider, so a provider type does not identify a single
		/// message type.
		/// </summary>
		[Provider(typeof(EpdLongProvider))]
		EPD2 = 0x0401,
		[Provider(typeof(EpdLongProvider))]
		TWP = 0x1B60,
		[Provider(typeof(DmcProvider))]
		DMC = 0x1b70,
		[Provider(typeof(CnetGpsProvider))]
		GPS = 0x1b72,
		[Provider(typeof(Ams4Provider))]
		AMS4Binary = 0x1B76,
		[Provider(typeof(EpdProvider))]
		EPD2_short = 0x1BDA,
		[Provider(typeof(Wam500Provider))]
		Wam500 = 0x1C3B,
		[Provider(typeof(CnetBleProvider))]
		CnetBle = 0x1c3d,
		[Provider(typeof(Rpc1000Provider))]
		Rpc1000 = 0x1C4E,
		[Provider(typeof(Arm1000Provider))]
		Arm1000 = 0x1C50,
	}
}
