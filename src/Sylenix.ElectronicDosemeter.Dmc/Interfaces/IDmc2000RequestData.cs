/*
 * Contract for request payloads that write themselves as text to a StringWriter.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Interfaces
{
	public interface IDmc2000RequestData
	{
		void Serialize(StringWriter data);
	}
}
