/*
 * When a multi-option field definition is sanitized, this removes from each stored value of that
 * field any selected option that is no longer among the definition's Options, keeping the
 * remaining options in their order.
 */
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Abstractions;
using QualaNor.Core.DbModels.CustomFields;
using System.Linq;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers
{
    public class MultiOptionFieldDefinitionSanitizer : EntitySanitizer<MultiOptionFieldDefinition>
    {
        public override void SanitizeEntity(CoreDbContext dbContext, MultiOptionFieldDefinition entity)
        {
            string[] options = entity.Options;

            var multiOptionFieldValues = dbContext.CustomFieldValues.Where(m => m.CustomFieldDefinitionId == entity.ID).OfType<MultiOptionFieldValue>();

            foreach (var multiOptionFieldValue in multiOptionFieldValues)
            {
                // Values whose selections are all still valid are left unassigned. Example:
                // options {A, B} with selected {A, C} become {A}.
                if (!multiOptionFieldValue.SelectedOptions.All(m => options.Contains(m)))
                {
                    var newSelectedOptions = multiOptionFieldValue.SelectedOptions.Where(m => options.Contains(m));
                    multiOptionFieldValue.SelectedOptions = newSelectedOptions.ToArray();
                }
            }
        }
    }
}
