using Sylenix.Reflection;

namespace System
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's Display text, else its name.
        /// </summary>
        public static string ToDisplayString(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field == null ? value.ToString() : field.GetDisplayName();
        }

        /// <summary>
        /// The value's Description text, or null.
        /// </summary>
        public static string GetDescription(this Enum value) => value.GetType().GetField(value.ToString())?.GetDescription();
    }
}
