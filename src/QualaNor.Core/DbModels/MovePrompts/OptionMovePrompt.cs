/*
 * Defines a move prompt answered by choosing from a list of strings. The list is kept as JSON text
 * in a private property that AddMapping stores in a column named Options, while the public Options
 * array is unmapped and converts on every access. Validate adds that the list is present,
 * non-empty and has no null or empty entries.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Core.DbModels.MovePrompts;

[JSViewModel]
public class OptionMovePrompt : MovePrompt
{
    private string optionsJson { get; set; }
    public override Type MovePromptValueType => typeof(OptionMovePromptValue);

    [NotMapped]
    public string[] Options
    {
        // Each get deserializes a fresh array, so editing its elements does not change the stored
        // list; assign a new array instead.
        get => this.optionsJson == null
            ? null
            : JsonConvert.DeserializeObject<string[]>(this.optionsJson);

        // Null clears the stored JSON; an empty array is stored as "[]" and is then rejected by
        // Validate.
        set => this.optionsJson = value == null
            ? null
            : JsonConvert.SerializeObject(value);
    }

    public static EntityTypeBuilder<OptionMovePrompt> AddMapping(ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<OptionMovePrompt>();

        // The private JSON text is what reaches the database; the Options array itself is never
        // mapped.
        entity.Property(m => m.optionsJson)
            .HasColumnName(nameof(Options));

        return entity;
    }

    public override void Validate()
    {
        base.Validate();

        if (this.Options == null || this.Options.Any() == false)
            throw new ValidationException("A " + typeof(OptionMovePrompt).Name + " must have at least one option.");

        if (this.Options.Any(m => string.IsNullOrEmpty(m)))
            throw new ValidationException("A " + typeof(OptionMovePrompt).Name + " must not have any null options.");
    }
}
