namespace QualaNor.Modules.IssueReturn.RcaAccess
{
    /// <summary>
    /// Whether a person may enter the controlled area, or is already inside it.
    /// </summary>
    public enum RcaAccessState
    {
        AccessPermitted,
        AccessDenied,
        InsideRca
    }
}
