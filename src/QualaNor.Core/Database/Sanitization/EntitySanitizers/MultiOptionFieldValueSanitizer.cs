/*
 * Removes from a multi-option field value any selected options that its definition does not offer.
 */
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Abstractions;
using QualaNor.Core.DbModels.CustomFields;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers;

public class MultiOptionFieldValueSanitizer : EntitySanitizer<MultiOptionFieldValue>
{
  public override void SanitizeEntity(CoreDbContext dbContext, MultiOptionFieldValue entity)
  {
    // Uses the loaded navigation when it is present, otherwise queries by ID. If no multi-option
    // definition is found, the entity is left unchanged.
    var definition = entity.CustomFieldDefinition as MultiOptionFieldDefinition
      ?? dbContext.CustomFieldDefinitions.Where(m => m.ID == entity.CustomFieldDefinitionId)
        .OfType<MultiOptionFieldDefinition>().FirstOrDefault();
    if (definition != null)
    {
      // The result follows the definition's option order, and unknown selections are dropped.
      var validOptions = definition.Options.Where(m => entity.SelectedOptions.Contains(m)).ToArray();
      entity.SelectedOptions = validOptions;
    }
  }
}
