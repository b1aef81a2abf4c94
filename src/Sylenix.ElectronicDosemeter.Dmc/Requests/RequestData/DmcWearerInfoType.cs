/*
 * Parameter id bytes 0 to 5. BadgeNumber and RelativeWorkPlug are aliases that share values.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData
{
	internal enum ParameterIds : byte
	{
		TaskId = 0x00,
		WearerId = 0x01,
		UserData = 0x02,
		WearerName = 0x03,
		BadgeNo = 0x04,
		Rwp = 0x05,
		BadgeNumber = BadgeNo,
		RelativeWorkPlug = Rwp,
	}
}
