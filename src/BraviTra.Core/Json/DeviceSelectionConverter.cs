/*
 * Reads a DeviceSelection from JSON and, when the JSON has no PortNos key, builds that list from
 * the single PortNo value. Writing is left to the default serializer because CanWrite is false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraviTra.Core.Models.Settings;

namespace BraviTra.Core.Json;

public class DeviceSelectionConverter : JsonConverter<DeviceSelection>
{
    public override DeviceSelection ReadJson(JsonReader reader, Type objectType, DeviceSelection existingValue,
        bool hasExistingValue, JsonSerializer serializer)
    {
        var jObject = JObject.Load(reader);
        
        // Mode falls back to Automatic when its key is missing. PortNo is copied as it was read,
        // so a missing key leaves it null.
        var selection = new DeviceSelection
        {
            Mode = jObject["Mode"]?.ToObject<DeviceSelectionMode>() ?? DeviceSelectionMode.Automatic,
            PortNo = jObject["PortNo"]?.Value<string>(),
        };
        
        var portNos = jObject["PortNos"]?.ToObject<List<string>>();
        
        if (portNos == null)
        {
            var previousPortNo = selection.PortNo;

            if (!string.IsNullOrEmpty(previousPortNo))
            {
                // A non-empty PortNo becomes the only entry. For example, "3" gives ["COM3"],
                // while "0" stays ["0"].
                selection.PortNos = [previousPortNo == "0" ? previousPortNo : "COM" + previousPortNo];
            }
            else
            {
                selection.PortNos = [];
            }
        }
        else
        {
            // When PortNos is present, even as an empty list, it is used as is and PortNo plays no
            // part in it.
            selection.PortNos = portNos;
        }
        
        return selection;
    }

    public override void WriteJson(JsonWriter writer, DeviceSelection value, JsonSerializer serializer)
    {
        throw new NotSupportedException("Writing the json using the DeviceSelectionConverter is not supported.");
    }

    public override bool CanWrite => false;
}
