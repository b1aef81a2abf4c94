namespace Sylenix.Observable.Validation
{
    /// <summary>
    /// An interface implemented by objects that can be self-validated.
    /// </summary>
    public interface IValidatableEntity
    {
        /// <summary>
        /// Throws an exception if the object is invalid.
        /// </summary>
        void Validate();
    }
}
