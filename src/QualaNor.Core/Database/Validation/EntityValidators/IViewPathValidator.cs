namespace QualaNor.Core.Database.Validation.EntityValidators
{
    /// <summary>
    /// Tells whether a menu item's relative URL names a page the web application has.
    /// </summary>
    public interface IViewPathValidator
    {
        bool IsKnownPath(string path);
    }
}
