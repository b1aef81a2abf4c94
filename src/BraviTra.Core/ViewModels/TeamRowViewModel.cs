/*
 * Handles one row of the team monitoring view, built around an IssueReturnRecord. Load fetches the
 * record's user, sensor, activity and result by their IDs through a CollectionChangedClient, and
 * Unload releases them. Handlers such as OnRecordSensorChanged follow changes on the record, and
 * Dispose detaches four of them. When the sensor changes, the row moves its live subscription on
 * the RealTimeClient from the old sensor to the new one. SetThresholds picks warning and alarm
 * limits from EPD results for transfer records and leaves every other case to the base class.
 */
using System;
using Sylenix.CS.Models;
using BraviTra.Core.SignalR.Subscriptions;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Sylenix.CS;
using Xamarin.Forms.Internals;
using BraviTra.Core.ViewModels.Abstractions;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.SignalR;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;

namespace BraviTra.Core.ViewModels
{
    public partial class TeamRowViewModel
        : MonitoringRowViewModel
    {
        private readonly RealTimeClient realTimeClient;
        /// <summary>
        /// Holds the latest subscription so the next sensor change can cancel it; it is null until
        /// the first subscription is made.
        /// </summary>
        private RealTimeClientSubscription? mostRecentSubscription;

        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<TeamRowViewModel>();

        public override void Dispose()
        {
            Record.DetachPropertyChanged<IssueReturnRecord>(m => m.Activity, OnRecordActivityChanged, true);
            Record.DetachPropertyChanged<IssueReturnRecord>(m => m.Sensor, OnRecordSensorChanged, true);
            Record.DetachPropertyChanged<IssueReturnRecord>(m => m.User, OnRecordUserChanged, true);
            Record.DetachPropertyChanged<IssueReturnRecord>(m => m.IssueResult, OnRecordIssueResultChanged, true);
            base.Dispose();
        }

        public override void Load(CollectionChangedClient collectionChangedClient)
        {
            // Each call names the property to fill, the endpoint to fetch it from, and the
            // record's ID property to fetch it by. For example, Sensor is fetched from
            // Sensors/GetOne using AssetId.
            Record.LoadProperty(m => m.User, collectionChangedClient, "Users/GetOne", m => m.UserId);
            Record.LoadProperty(m => m.Sensor, collectionChangedClient, "Sensors/GetOne", m => m.AssetId);
            Record.LoadProperty(m => m.Activity, collectionChangedClient, "Activities/GetOne", m => m.ActivityId);
            Record.LoadProperty(m => m.IssueResult, collectionChangedClient, "SensorResults/GetOne", m => m.IssueResultId);
        }

        public override void Unload()
        {
            // Mirrors Load, pairing each property with the same ID property that Load used to
            // fetch it.
            Record.UnloadProperty(m => m.User, m => m.UserId);
            Record.UnloadProperty(m => m.Sensor, m => m.AssetId);
            Record.UnloadProperty(m => m.Activity, m => m.ActivityId);
            Record.UnloadProperty(m => m.IssueResult, m => m.IssueResultId);
        }

        private void OnRecordSensorChanged()
        {
            Sensor = Record.Sensor;
            // The flag is set after Sensor, so it becomes true only once the value is in place.
            IsSensorReferenceLoaded = true;
        }

        /// <summary>
        /// As an async void method, the caller does not wait for this to finish, and the catch
        /// below is the only place failures end up. The order is fixed: unsubscribe from the old
        /// sensor, then run the base handling, then subscribe to the new sensor starting from
        /// dateIssued.
        /// </summary>
        protected override async void OnSensorChanging(object sender, Sylenix.CS.EventArguments.PropertyChangingEventArgs args)
        {
            try
            {
                if (args.OldValue != null && mostRecentSubscription != null)
                {
                    await realTimeClient.UnsubscribeFromMostRecent(mostRecentSubscription);
                }
                base.OnSensorChanging(sender, args);
                if (args.NewValue != null)
                {
                    // ConfigureAwait(false) means the new subscription may be stored from a
                    // thread-pool thread.
                    mostRecentSubscription = await realTimeClient.SubscribeToMostRecent((Sensor)args.NewValue, dateIssued.DateTime).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when handling the sensor changing event. (oldValue: {0}, newValue: {1})", args?.OldValue, args?.NewValue), ex);
            }
        }

        protected override void SetThresholds()
        {
            // Only transfer records with an EPD result get thresholds here. A BaseEpdResult of
            // neither subtype below leaves Threshold unchanged and skips the base method. All
            // other rows use base.SetThresholds.
            if (Record.IsTransfer && IssueResult is BaseEpdResult epdResult)
            {
                if (epdResult is EpdResult result)
                {

                    // Matching is by property name string, so the displayed property's name
                    // decides which result limits apply. For example, a PrimaryDisplayProperty
                    // named Hp10DoseRate yields ThresholdViewModel(Hp10RateOnWarning,
                    // Hp10RateOnAlarm). A null PrimaryDisplayProperty matches no branch and clears
                    // Threshold.
                    if (PrimaryDisplayProperty?.Name == nameof(EpdMeasurement.Hp10DoseRate))
                    {
                        Threshold = new ThresholdViewModel(result.Hp10RateOnWarning, result.Hp10RateOnAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(EpdMeasurement.Hp07DoseRate))
                    {
                        Threshold = new ThresholdViewModel(result.Hp07RateOnAlarm, result.Hp07RateOnAlarm);
                    }else if (PrimaryDisplayProperty?.Name == nameof(result.Hp10Dose))
                    {
                        Threshold = new ThresholdViewModel(result.Hp10DoseAlarm, result.Hp10DoseAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(result.Hp07Dose))
                    {
                        Threshold = new ThresholdViewModel(result.Hp07DoseAlarm, result.Hp07DoseAlarm);
                    }
                    else
                    {
                        Threshold = null;
                    }
                    return;
                }
                else if (epdResult is NeutronEpdResult neutronResult)
                {
                    // Neutron results use the same name matching, covering the HpG, HpN and
                    // HpGPlusN rates and doses; an unmatched name clears Threshold.
                    if (PrimaryDisplayProperty?.Name == nameof(NeutronEpdMeasurement.HpGDoseRate))
                    {
                        Threshold = new ThresholdViewModel(neutronResult.HpGRateOnWarning, neutronResult.HpGRateOnAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(NeutronEpdMeasurement.HpNDoseRate))
                    {
                        Threshold = new ThresholdViewModel(neutronResult.HpNRateOnAlarm, neutronResult.HpNRateOnAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(NeutronEpdMeasurement.HpGPlusNDoseRate))
                    {
                        Threshold = new ThresholdViewModel(neutronResult.HpGPlusNRateOnAlarm, neutronResult.HpGPlusNRateOnAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(neutronResult.HpGDose))
                    {
                        Threshold = new ThresholdViewModel(neutronResult.HpGDoseAlarm, neutronResult.HpGDoseAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(neutronResult.HpNDose))
                    {
                        Threshold = new ThresholdViewModel(neutronResult.HpNDoseAlarm, neutronResult.HpNDoseAlarm);
                    }
                    else if (PrimaryDisplayProperty?.Name == nameof(neutronResult.HpGPlusNDose))
                    {
                        Threshold = new ThresholdViewModel(neutronResult.HpGPlusNDoseAlarm, neutronResult.HpGPlusNDoseAlarm);
                    }
                    else
                    {
                        Threshold = null;
                    }
                    return;
                }
                return;
            }
            base.SetThresholds();
        }
    }
}
