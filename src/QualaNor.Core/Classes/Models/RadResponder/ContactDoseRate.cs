namespace QualaNor.Core.Classes.Models.RadResponder
{
    /// <summary>
    /// Contact dose rate of a sample; this program sends none.
    /// </summary>
    public class ContactDoseRate
    {
    }
}
