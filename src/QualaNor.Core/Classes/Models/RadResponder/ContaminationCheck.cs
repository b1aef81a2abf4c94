namespace QualaNor.Core.Classes.Models.RadResponder
{
    /// <summary>
    /// Contamination check of a sample; this program sends none.
    /// </summary>
    public class ContaminationCheck
    {
    }
}
