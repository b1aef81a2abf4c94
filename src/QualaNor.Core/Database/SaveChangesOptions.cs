/*
 * Save options; SuppressValidation is false unless a caller sets it.
 */
namespace QualaNor.Core.Database
{
    public class SaveChangesOptions
    {
        public SaveChangesOptions()
        {
        }

        public bool SuppressValidation { get; set; }
    }
}
