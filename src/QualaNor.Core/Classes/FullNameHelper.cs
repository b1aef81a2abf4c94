namespace QualaNor.Core.Classes
{
  /// <summary>
  /// Splits a full name at its first space: "Anna Maria Smith" gives "Anna" and "Maria Smith".
  /// A name without a space is all first name.
  /// </summary>
  public static class FullNameHelper
  {
    public static string GetFirstName(string fullName)
    {
      var name = fullName?.Trim();
      if (string.IsNullOrEmpty(name))
        return null;
      var space = name.IndexOf(' ');
      return space < 0 ? name : name.Substring(0, space);
    }

    public static string GetLastName(string fullName)
    {
      var name = fullName?.Trim();
      var space = name?.IndexOf(' ') ?? -1;
      return space < 0 ? null : name.Substring(space + 1).Trim();
    }
  }
}
