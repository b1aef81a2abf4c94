namespace Sylenix.Mvc.Authorization
{
    /// <summary>
    /// Tells whether the current user may call a controller action ("Area/Controller/Action").
    /// </summary>
    public interface IActionAuthorizationHandler
    {
        bool HasAccess(string actionPath);
    }
}
