/*
 * Stores a yes/no answer to a move prompt. The public Value is unmapped and wraps a private
 * property that AddMapping maps to the BooleanValue column.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Core.DbModels.MovePrompts;

[JSViewModel]
public class BooleanMovePromptValue : MovePromptValue
{
    /// <summary>
    /// EF Core does not map private properties by convention, which is why AddMapping names this
    /// one explicitly.
    /// </summary>
    private bool value { get; set; }

    public override Type MovePromptType => typeof(BooleanMovePrompt);

    [NotMapped]
    public bool Value
    {
        get => this.value;
        set => this.value = value;
    }

    public static EntityTypeBuilder<BooleanMovePromptValue> AddMapping(ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<BooleanMovePromptValue>();

        entity.Property(m => m.value)
            .HasColumnName("BooleanValue");

        return entity;
    }
}
