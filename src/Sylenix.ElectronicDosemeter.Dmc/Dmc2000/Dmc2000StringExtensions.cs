namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000;

internal static class Dmc2000StringExtensions
{
    /// <summary>
    /// The last six characters, the way a DMC2000 stores a task id; shorter text (and null) comes
    /// back as it is.
    /// </summary>
    public static string TruncateToLast6(this string value) => value?.Length > 6 ? value[^6..] : value;
}
