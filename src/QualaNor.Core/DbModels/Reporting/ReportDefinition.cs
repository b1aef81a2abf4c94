using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Reporting;

/// <summary>
/// A report layout. Built-in reports (IsDefault) are read from their file; saved ones carry their
/// layout in Xml. Revisions of one report share Revision.GroupId.
/// </summary>
[JSViewModel]
public class ReportDefinition : DbEntity, IScopeManagedEntity
{
    /// <summary>
    /// Only the domain identifier is required; customer and facility may be left unset.
    /// </summary>
    public Guid DomainId { get; set; }
    public Guid? CustomerId { get; set; }
    public Guid? FacilityId { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_Revision), typeof(LocalizedText))]
    public EntityRevision Revision { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_Title), typeof(LocalizedText))]
    public string Title { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_GroupName), typeof(LocalizedText))]
    public string GroupName { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_DocumentNumber), typeof(LocalizedText))]
    public string DocumentNumber { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_ViewPath), typeof(LocalizedText))]
    public string ViewPath { get; set; }

    /// <summary>
    /// Nullable, so a report may have no master report.
    /// </summary>
    [Display(nameof(LocalizedText.ReportDefinition_MasterReport), typeof(LocalizedText))]
    public Guid? MasterReportId { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_Type), typeof(LocalizedText))]
    public ReportDefinitionType Type { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_State), typeof(LocalizedText))]
    public ReportDefinitionState State { get; set; }

    [Display(nameof(LocalizedText.ReportDefinition_IsDefault), typeof(LocalizedText))]
    public bool IsDefault { get; set; }

    /// <summary>
    /// Derived from IsDefault and not stored, so the two can never disagree; a built-in report is
    /// never customized.
    /// </summary>
    [NotMapped]
    [Display(nameof(LocalizedText.ReportDefinition_IsCustomized), typeof(LocalizedText))]
    public bool IsCustomized => !IsDefault;

    [Display(nameof(LocalizedText.ReportDefinition_Xml), typeof(LocalizedText))]
    public string Xml { get; set; }

    /// <summary>
    /// The file a built-in report is read from.
    /// </summary>
    public string GetFileName() => $"{Title}.repx";

    public static void AddMapping(CoreDbContext dbContext, ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<ReportDefinition>();
        entity.ToTable("ReportDefinitions");
        // The index lives on the owned Revision columns in ReportDefinitions, so revisions of one
        // report are found by GroupId and then Version. It is not declared unique.
        entity.OwnsOne(m => m.Revision, revision => revision.HasIndex(m => new { m.GroupId, m.Version }));
    }
}
