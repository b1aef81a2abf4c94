namespace QualaNor.Authentication {
    /// <summary>
    /// Says how the caller authenticated.
    /// </summary>
    public enum AccessType {
        User,
        Token,
        Endpoint
    }
}
