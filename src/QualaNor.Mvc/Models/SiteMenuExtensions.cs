/*
 * Turns a SiteMenu into a dynamic ExpandoObject by serializing it to a JSON token with the default
 * settings and a resolver set up for GroupMenuItem.Items, then reading that token back.
 */
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Json;

namespace QualaNor.Mvc.Models;

public static class SiteMenuExtensions
{
    public static ExpandoObject ToExpandoObject(this SiteMenu siteMenu)
    {
        var contractResolver = new PropertiesDataContractResolver()
            .Include<QualaNor.Modules.GroupMenuItem>(m => m.Items);

        var settings = new JsonSerializerSettings().ConfigureDefaultSerializerSettings();

        settings.ContractResolver = contractResolver;

        var serializer = JsonSerializer.Create(settings);

        var json = JToken.FromObject(siteMenu, serializer);

        // A separate serializer with ExpandoObjectConverter makes nested JSON objects into
        // ExpandoObjects, not typed menu classes.
        var serializer2 = new JsonSerializer();
        serializer2.Converters.Add(new Newtonsoft.Json.Converters.ExpandoObjectConverter());

        var expando = json.ToObject<ExpandoObject>(serializer2);

        return expando;
    }
}
