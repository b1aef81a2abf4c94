namespace Sylenix.Mvc.Antipattern
{
    /// <summary>
    /// Service locator for code that is not created by dependency injection (entities, static
    /// helpers). The start sets <see cref="Locator"/> to the application's root services.
    /// </summary>
    public static class CallContextServiceLocator
    {
        public static ServiceProviderLocator Locator { get; set; }
    }
}
