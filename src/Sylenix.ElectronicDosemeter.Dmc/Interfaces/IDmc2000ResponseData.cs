/*
 * Contract for response payloads that fill themselves by reading text from a StringReader.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Interfaces
{
	internal interface IDmc2000ResponseData
	{
		void Deserialize(StringReader data);
	}
}
