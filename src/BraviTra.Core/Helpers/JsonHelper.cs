/*
 * Deep-copies an object by serializing it to JSON and deserializing that text back into T.
 */
using Newtonsoft.Json;

namespace BraviTra.Core.Helpers
{
    public static class JsonHelper
    {
        public static T JsonCopy<T>(T obj)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
        }
    }
}
