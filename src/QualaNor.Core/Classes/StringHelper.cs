using System.Numerics;

namespace QualaNor.Core.Classes
{
  public static class StringHelper
  {
    /// <summary>
    /// Adds one to the number that ends the value, keeping its prefix and zero padding
    /// ("B-0099" gives "B-0100", "9" gives "10"). False when the value does not end in a digit.
    /// </summary>
    public static bool TryIncrement(string value, out string incremented)
    {
      incremented = null;
      if (string.IsNullOrEmpty(value))
        return false;

      var start = value.Length;
      while (start > 0 && char.IsAsciiDigit(value[start - 1]))
        start--;
      if (start == value.Length)
        return false;

      var digits = value.Substring(start);
      var next = (BigInteger.Parse(digits) + 1).ToString().PadLeft(digits.Length, '0');
      incremented = value.Substring(0, start) + next;
      return true;
    }
  }
}
