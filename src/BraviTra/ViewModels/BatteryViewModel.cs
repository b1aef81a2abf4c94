/*
 * Mirrors a power-status service's availability, charge level and charging state into bindable
 * properties. The constructor resolves the service, subscribes to its change event and copies the
 * current values at once. Each later event repeats that copy, and Dispose removes the
 * subscription.
 */
using System;
using Sylenix.CS.Models;
using BraviTra.Services;
using Xamarin.Forms;

namespace BraviTra.ViewModels
{
    public class BatteryViewModel : NotifyPropertyChanged, IDisposable
    {
        private readonly IPowerStatusService powerStatusService;
        private double chargeLevel;
        private bool isCharging;
        private bool isAvailable;

        public BatteryViewModel()
        {
            // When this yields null, every property keeps its default: charge 0, not charging, not
            // available.
            powerStatusService = DependencyService.Get<IPowerStatusService>();

            if (powerStatusService != null)
            {
                powerStatusService.StatusChanged += OnStatusChanged;
                // Copies the current values now instead of waiting for the first event.
                SyncFromService();
            }
        }

        public void Dispose()
        {
            if (powerStatusService != null)
            {
                // The event holds a reference to this handler, so without removal the view model
                // stays reachable and keeps receiving updates.
                powerStatusService.StatusChanged -= OnStatusChanged;
            }
        }

        public double ChargeLevel
        {
            get => chargeLevel;
            private set => SetProperty(ref chargeLevel, value);
        }

        public bool IsCharging
        {
            get => isCharging;
            private set => SetProperty(ref isCharging, value);
        }

        public bool IsAvailable
        {
            get => isAvailable;
            private set => SetProperty(ref isAvailable, value);
        }

        private void SyncFromService()
        {
            IsAvailable = powerStatusService.IsAvailable;
            ChargeLevel = powerStatusService.ChargeLevel;
            IsCharging = powerStatusService.IsCharging;
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            SyncFromService();
        }
    }
}
