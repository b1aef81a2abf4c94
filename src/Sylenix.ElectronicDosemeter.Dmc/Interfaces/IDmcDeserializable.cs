/*
 * Contract for types that fill themselves from binary data through a BinaryReader.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Interfaces
{
	internal interface IDmcDeserializable
	{
		void Deserialize(BinaryReader data);
	}
}
