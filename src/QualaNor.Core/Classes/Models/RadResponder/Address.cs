namespace QualaNor.Core.Classes.Models.RadResponder
{
    /// <summary>
    /// Street address of a sample or survey; this program sends none.
    /// </summary>
    public class Address
    {
    }
}
