/*
 * Turns any IDmc2000RequestData into its payload text by letting the request serialize itself into
 * a fresh StringWriter.
 */
using System.IO;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions
{
    public static class Dmc2000RequestDataExtensions
    {
        public static string ToPayload(this IDmc2000RequestData request)
        {
            using var writer = new StringWriter();
            
            request.Serialize(writer);
            var result = writer.ToString();

            return result;
        }
    }
}
