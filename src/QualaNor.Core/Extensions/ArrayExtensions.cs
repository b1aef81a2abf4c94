/*
 * Null-or-empty test for any array, usable as an extension method.
 */
namespace QualaNor.Core.Extensions
{
    public static class ArrayExtensions
    {
        public static bool IsNullOrEmpty(this System.Array array)
        {
            return array == null || array.Length == 0;
        }
    }
}
