/*
 * Reads six fixed-length strings in wire order: task code 10, wearer id 15, user data 20, wearer
 * name 32, TLD number 20, relative work plug 20, for 117 in all.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal class DmcWearerInfoResponse : DmcFunctionResponseData
{
	public string TaskCode { get; private set; }

	public string WearerId { get; private set; }

	public string TldNumber { get; private set; }

	public string Rwp { get; private set; }

	public string WearerName { get; private set; }

	public string UserData { get; private set; }

	public override void Deserialize(BinaryReader data)
	{
		// The lengths match the request writers for task id, wearer id, user data, wearer name and
		// relative work plug; the property declaration order differs from this read order.
		TaskCode = data.ReadString(10);
		WearerId = data.ReadString(15);
		UserData = data.ReadString(20);
		WearerName = data.ReadString(32);
		TldNumber = data.ReadString(20);
		Rwp = data.ReadString(20);
	}
}
