namespace QualaNor.Providers.Epd
{
    /// <summary>
    /// The EPD provider's demo-mode switch, which the app sets together with the announce providers'.
    /// The provider's decoder is not in the tree.
    /// </summary>
    public static class EpdProvider
    {
        public static bool IsDemoModeEnabled { get; set; } = false;
    }
}
