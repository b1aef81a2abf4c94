/*
 * Base type for request bodies; each subclass writes its own fixed byte layout through a
 * BinaryWriter.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal abstract class DmcFunctionRequestData : IDmcSerializable
{
	public abstract void Serialize(BinaryWriter writer);
}
