/*
 * Supplies four fixed system alert level seed entries, one for each SystemAlertLevelPriority value
 * used here: Low, Normal, High and Immediate. Each entry pairs a name and a description with a
 * notification color given as A, R, G and B components.
 */
using System.Collections.Generic;
using QualaNor.Core.Classes.Enums;
using Sylenix.CS.Universal.Models;

namespace QualaNor.Seeding.SeedProviders.DataSets;

/// <summary>
/// Holds no instance state; callers read the static All list.
/// </summary>
public class SystemAlertLevelDataSet
{
    /// <summary>
    /// The list is built once, at type initialization, and the same list is returned on every read.
    /// The order is Low, Normal, High, Immediate, so All[0] is Low and All[3] is Immediate. Every
    /// color sets A to 255, while R, G and B differ for each level.
    /// </summary>
    public static IReadOnlyList<SystemAlertLevelSeedData> All { get; } =
    [
        new(
            Name: "Low",
            Priority: SystemAlertLevelPriority.Low,
            Description: "General awareness notice with no immediate operational impact.",
            NotificationColor: new SimpleColor
            {
                A = 255,
                R = 46,
                G = 125,
                B = 50,
            }),
        new(
            Name: "Normal",
            Priority: SystemAlertLevelPriority.Normal,
            Description: "Standard system notification that should be reviewed during normal workflow.",
            NotificationColor: new SimpleColor
            {
                A = 255,
                R = 2,
                G = 136,
                B = 209,
            }),
        new(
            Name: "High",
            Priority: SystemAlertLevelPriority.High,
            Description: "Important alert that may require prompt coordination or mitigation.",
            NotificationColor: new SimpleColor
            {
                A = 255,
                R = 245,
                G = 124,
                B = 0,
            }),
        new(
            Name: "Immediate",
            Priority: SystemAlertLevelPriority.Immediate,
            Description: "Critical alert requiring immediate operator attention and response.",
            NotificationColor: new SimpleColor
            {
                A = 255,
                R = 198,
                G = 40,
                B = 40,
            })
    ];
}
