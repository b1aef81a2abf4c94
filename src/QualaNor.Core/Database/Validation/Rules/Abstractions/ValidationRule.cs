/*
 * Base for rules that check a set of tracked entity entries. The single-entry overload wraps the
 * entry in a one-element array and forwards it.
 */
using System.Collections.Generic;
using QualaNor.Core.Database.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace QualaNor.Core.Database.Validation.Rules.Abstractions
{
    public abstract class ValidationRule
    {
        public abstract void Validate(IEnumerable<EntityEntry> entries);

        public void Validate(EntityEntry entry)
        {
            Validate(new[] { entry });
        }
    }
}
