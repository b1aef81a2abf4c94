using System.Collections.Generic;
using QualaNor.Core.DbModels.OwnedTypes;

namespace QualaNor.Seeding.SeedProviders.DataSets;

/// <summary>
/// Represents qualification type seed values.
/// </summary>
/// <param name="Code">The qualification code.</param>
/// <param name="Name">The qualification name.</param>
/// <param name="ExpirationPeriod">The time period until the qualification expires.</param>
/// <param name="IsRequiredForAllIssue">Indicates whether the qualification is required for all issue.</param>
public sealed record QualificationTypeSeedData(
    string Code,
    string Name,
    DateTimeInterval ExpirationPeriod,
    bool IsRequiredForAllIssue);

/// <summary>
/// Provides nuclear radiation control qualification type values.
/// </summary>
public class QualificationTypeDataSet
{
    /// <summary>
    /// Gets the qualification type seed values.
    /// </summary>
    public static IReadOnlyList<QualificationTypeSeedData> All { get; } =
    [
        new(
            Code: "RWF",
            Name: "Radiation Worker Fundamentals",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: true),
        new(
            Code: "RSR",
            Name: "Radiation Safety Refresher",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: true),
        new(
            Code: "CAA",
            Name: "Controlled Area Access",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: true),
        new(
            Code: "HRAA",
            Name: "High Radiation Area Access",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: true),
        new(
            Code: "CCON",
            Name: "Contamination Control",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "PDP",
            Name: "Personal Dosimetry Program",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false),
        new(
            Code: "RMH",
            Name: "Radioactive Material Handling",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "RWH",
            Name: "Radioactive Waste Handling",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "DECON",
            Name: "Decontamination Procedures",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "RER",
            Name: "Radiological Emergency Response",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "RBA",
            Name: "Reactor Building Access",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: true),
        new(
            Code: "ORC",
            Name: "Outage Radiological Controls",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "SFHA",
            Name: "Spent Fuel Handling Awareness",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false),
        new(
            Code: "HPT",
            Name: "Health Physics Technician",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false),
        new(
            Code: "SMO",
            Name: "Survey Meter Operation",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "CMO",
            Name: "Contamination Monitor Operation",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "DRA",
            Name: "Dose Rate Assessment",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "ASM",
            Name: "Air Sampling and Monitoring",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "NMS",
            Name: "Nuclear Medicine Safety",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false),
        new(
            Code: "RPH",
            Name: "Radiopharmacy Handling",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "PET",
            Name: "PET-CT Safety",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false),
        new(
            Code: "ROS",
            Name: "Radiation Oncology Safety",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false),
        new(
            Code: "LAS",
            Name: "Linear Accelerator Safety",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "BTS",
            Name: "Brachytherapy Safety",
            ExpirationPeriod: DateTimeInterval.FromMonths(12),
            IsRequiredForAllIssue: false),
        new(
            Code: "DIRS",
            Name: "Diagnostic Imaging Radiation Safety",
            ExpirationPeriod: DateTimeInterval.FromMonths(24),
            IsRequiredForAllIssue: false)
    ];
}
