/*
 * Positional record carrying one alert level's seed values, including its priority and
 * notification color.
 */
using Sylenix.CS.Universal.Models;
using QualaNor.Core.Classes.Enums;

namespace QualaNor.Seeding.SeedProviders.DataSets;

public sealed record SystemAlertLevelSeedData(
    string Name,
    SystemAlertLevelPriority Priority,
    string Description,
    SimpleColor NotificationColor);
