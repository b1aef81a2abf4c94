namespace BraviTra.Controls
{
    /// <summary>The look of a button: each class has its own colour theme.</summary>
    public enum ButtonClass
    {
        Default,
        Discrete,
        Info,
        Primary,
        Warning,
        Success,
    }
}
