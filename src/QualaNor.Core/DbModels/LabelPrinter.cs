/*
 * Describes a label printer stored through Entity Framework Core, with its templates as a
 * navigation collection and an online flag kept outside the database in a process-wide static
 * cache keyed by ID. Validate blocks enabling a printer whose loaded template collection is empty,
 * and AddMapping adds a non-unique index over UniqueId and DateDeleted.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels;

[JSViewModel]
public class LabelPrinter : DbEntity, IValidatableEntity
{
    [Display(nameof(LocalizedText.LabelPrinter_UniqueId), typeof(LocalizedText))]
    public string UniqueId { get; set; }

    [Display(nameof(LocalizedText.LabelPrinter_Name), typeof(LocalizedText))]
    public string Name { get; set; }

    [Display(nameof(LocalizedText.LabelPrinter_IsEnabled), typeof(LocalizedText))]
    public bool IsEnabled { get; set; }

    [ObservableDbMapping(nameof(IsOnline), default(bool))]
    public DateTimeOffset? LastUpdated { get; set; }

    public string? Model { get; set; }

    public string? FirmwareVersion { get; set; }

    public string? InitializationCommand { get; set; }

    [NotMapped]
    [Display(nameof(LocalizedText.LabelPrinter_IsOnline), typeof(LocalizedText))]
    public bool IsOnline
    {
        // A printer with no cache entry reads as offline, so a freshly created instance reports
        // false until something sets the flag.
        get => STATE_CACHE.ContainsKey(ID) && STATE_CACHE[ID];
        set => STATE_CACHE[ID] = value;
    }

    /// <summary>
    /// Static, so the flag is shared by every instance with the same ID and lasts only for the
    /// lifetime of the process.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, bool> STATE_CACHE = new();

    [JsonIgnore]
    [Display(nameof(LocalizedText.LabelPrinter_Templates), typeof(LocalizedText))]
    public virtual ICollection<LabelPrinterTemplate>? Templates { get; set; }

    public void Validate()
    {
        if (IsEnabled)
        {
            // A null Templates makes this comparison false, so only a loaded, empty collection is
            // rejected.
            if (Templates?.Count == 0)
            {
                throw new ValidationException("There must be at least one template before you can enable this printer.");
            }
        }
    }

    public static EntityTypeBuilder<LabelPrinter> AddMapping(ModelBuilder modelBuilder)
    {
        var builder = modelBuilder.Entity<LabelPrinter>();
        builder.HasIndex(nameof(UniqueId), nameof(DateDeleted));
        return builder;
    }
}
