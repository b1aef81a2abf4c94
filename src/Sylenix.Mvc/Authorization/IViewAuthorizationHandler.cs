namespace Sylenix.Mvc.Authorization
{
    /// <summary>
    /// Tells whether the current user may see a view (page path).
    /// </summary>
    public interface IViewAuthorizationHandler
    {
        bool HasAccess(string page);
    }
}
