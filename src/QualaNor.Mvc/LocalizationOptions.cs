namespace QualaNor.Mvc;

public class LocalizationOptions
{
    /// <summary>
    /// Configuration section name these options bind from.
    /// </summary>
    public const string OptionsName = "Localization";

    /// <summary>
    /// When false, the request culture is not taken from the request.
    /// </summary>
    public bool UseRequestLocalization { get; set; } = true;
}
