/*
 * Base class for function response bodies; the factory creates subclasses by id, and each reads
 * its own fixed layout.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

internal abstract class DmcFunctionResponseData : IDmcDeserializable
{
	public abstract void Deserialize(BinaryReader data);
}
