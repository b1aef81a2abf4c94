/*
 * Stores a named template text that belongs to one label printer through LabelPrinterId, with the
 * printer navigation hidden from JSON so serialized templates carry only the ID.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;

namespace QualaNor.Core.DbModels;

[JSViewModel]
public class LabelPrinterTemplate : DbEntity
{
    [Display(nameof(LocalizedText.LabelPrinterTemplate_Name), typeof(LocalizedText))]
    public string Name { get; set; }

    [Display(nameof(LocalizedText.LabelPrinterTemplate_Template), typeof(LocalizedText))]
    public string Template { get; set; }

    public Guid LabelPrinterId { get; set; }

    [JsonIgnore]
    public virtual LabelPrinter? LabelPrinter { get; set; }

    public static EntityTypeBuilder<LabelPrinterTemplate> AddMapping(ModelBuilder modelBuilder)
    {
        var builder = modelBuilder.Entity<LabelPrinterTemplate>();
        // The composite index is not unique, so two templates of the same printer may share a
        // name; the builder is returned so callers can chain further configuration.
        builder.HasIndex(nameof(Name), nameof(LabelPrinterId));
        return builder;
    }
}
