/*
 * Stores a free-text answer to a move prompt. The public Value is unmapped and wraps a private
 * property that AddMapping maps to the TextValue column, and Validate requires a non-empty answer
 * when the loaded prompt is required.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Core.DbModels.MovePrompts;

[JSViewModel]
public class TextMovePromptValue : MovePromptValue
{
    private string value { get; set; }
    public override Type MovePromptType => typeof(TextMovePrompt);

    [NotMapped]
    public string Value
    {
        get => this.value;
        set => this.value = value;
    }

    public override void Validate()
    {
        base.Validate();

        // Whitespace-only text counts as an answer, since only null and empty are rejected; when
        // the prompt is not loaded, the check is skipped.
        if (this.MovePrompt != null && this.MovePrompt.IsRequired && string.IsNullOrEmpty(this.Value))
        {
            throw new ValidationException(
                $"A {typeof(TextMovePromptValue).Name} must have a {nameof(Value)} when its corresponding {typeof(MovePrompts.Abstractions.MovePrompt).Name} is marked as required.");
        }
    }

    public static EntityTypeBuilder<TextMovePromptValue> AddMapping(ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<TextMovePromptValue>();

        // EF Core does not map private properties by convention, so the property and its column
        // are named here.
        entity.Property(m => m.value)
            .HasColumnName("TextValue");

        return entity;
    }
}
