/*
 * Contract for types that write themselves as binary data through a BinaryWriter.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Interfaces
{
	internal interface IDmcSerializable
	{
		void Serialize(BinaryWriter writer);
	}
}
