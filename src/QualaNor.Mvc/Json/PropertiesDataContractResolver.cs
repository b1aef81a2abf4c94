using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QualaNor.Core.Json;

/// <summary>
/// Writes properties that are otherwise left out of JSON (such as [JsonIgnore] collections) for
/// the members named with Include.
/// </summary>
public class PropertiesDataContractResolver : DefaultContractResolver
{
    private readonly List<MemberInfo> includedMembers = [];

    /// <summary>
    /// The expression names one member, for example m => m.Items or m => (m as Derived).Items.
    /// </summary>
    public PropertiesDataContractResolver Include<T>(Expression<Func<T, object>> property)
    {
        var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
        var member = ((MemberExpression)body).Member;
        includedMembers.Add(member);
        return this;
    }

    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);

        if (includedMembers.Any(m => m.Name == member.Name && m.DeclaringType.IsAssignableFrom(member.DeclaringType)))
        {
            property.Ignored = false;
            property.Readable = true;
            property.Writable = member is not PropertyInfo propertyInfo || propertyInfo.CanWrite;
        }

        return property;
    }
}
