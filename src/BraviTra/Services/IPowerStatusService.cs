using System;

namespace BraviTra.Services
{
    /// <summary>
    /// The battery state of the terminal, where it has one; the host registers it with the
    /// DependencyService.
    /// </summary>
    public interface IPowerStatusService
    {
        bool IsAvailable { get; }

        /// <summary>From 0 to 1.</summary>
        double ChargeLevel { get; }

        bool IsCharging { get; }

        event EventHandler StatusChanged;
    }
}
