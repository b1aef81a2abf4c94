using System.Linq;

namespace System
{
    public static class StringExtensions
    {
        public static string RemoveAllWhitespace(this string value) => new string(value.Where(m => !char.IsWhiteSpace(m)).ToArray());
    }
}
