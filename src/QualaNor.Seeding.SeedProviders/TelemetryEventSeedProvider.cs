/*
 * Builds telemetry events deterministically from the sensors and event triggers that two other
 * seed providers produce. Generate first takes both full lists. BuildEventDefinitions then pairs
 * each trigger with up to six sensors of its type and spreads four occurrences per pair evenly
 * across a fixed window. Each event's id, close time and fallback location derive from those
 * indices, so the rows repeat across runs when the other providers return the same data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.SensorTypes.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

[UsedImplicitly]
public class TelemetryEventSeedProvider : DbEntitySeedProvider<TelemetryEvent>
{
   private const int SensorsPerTrigger = 6;
   private const int EventsPerSensor = 4;
   private static readonly DateTimeOffset EventWindowStart = new(2025, 6, 1, 6, 0, 0, TimeSpan.Zero);
   private static readonly DateTimeOffset EventWindowEnd = new(2026, 5, 31, 18, 0, 0, TimeSpan.Zero);
   private readonly IDbEntitySeedProvider<EventTrigger> eventTriggerSeedProvider;
   private readonly IDbEntitySeedProvider<Sensor> sensorSeedProvider;

   public TelemetryEventSeedProvider(
      IDbEntitySeedProvider<EventTrigger> eventTriggerSeedProvider,
      IDbEntitySeedProvider<Sensor> sensorSeedProvider)
   {
      this.eventTriggerSeedProvider = eventTriggerSeedProvider;
      this.sensorSeedProvider = sensorSeedProvider;
   }

   /// <summary>
   /// Counts all six sensors for every trigger, so Generate returns fewer events when a trigger
   /// matches fewer sensors. For example, three triggers give 3 × 6 × 4 = 72.
   /// </summary>
   public override int GenerateCount => eventTriggerSeedProvider.GenerateCount * SensorsPerTrigger * EventsPerSensor;

   public override IEnumerable<TelemetryEvent> Generate()
   {
      var sensors = sensorSeedProvider.Generate().ToList();
      var eventTriggers = eventTriggerSeedProvider.Generate().ToList();
      var definitions = BuildEventDefinitions(eventTriggers, sensors);
      var telemetryEvents = new List<TelemetryEvent>(definitions.Count);

      foreach (var (trigger, sensor, occurrenceIndex, globalSequence, timestamp, isOpen) in definitions)
      {
         string description = trigger is ThresholdEventTrigger thresholdTrigger
            ? $"Telemetry alarm triggered for sensor {sensor.SerialNo}: {FormatThresholdDescription(thresholdTrigger)}."
            : $"No telemetry received from sensor {sensor.SerialNo} within the configured idle timeout.";

         // Only Low priority events are non-blocking. A static sensor without a stored location
         // gets a generated position, like a mobile sensor.
         telemetryEvents.Add(new TelemetryEvent
         {
            ID = CreateDeterministicId(trigger.ID, sensor.ID, occurrenceIndex),
            Timestamp = timestamp,
            Priority = trigger.Priority,
            Name = $"{trigger.Name} - {sensor.SerialNo}",
            Description = description,
            IsOpen = isOpen,
            DateClosed = isOpen ? null : timestamp.AddMinutes(GetCloseDelayMinutes(trigger, occurrenceIndex)),
            EventStatus = isOpen ? EventStatus.Active : EventStatus.Acknowledged,
            IsBlocking = trigger.Priority != global::QualaNor.Core.Classes.Enums.EventPriority.Low,
            Location = sensor.IsStatic && sensor.StaticLocation is not null
               ? sensor.StaticLocation
               : GetDynamicLocation(globalSequence),
            SensorId = sensor.ID,
            TriggerId = trigger.ID,
            CustomerId = sensor.CustomerId,
            FacilityId = sensor.FacilityId,
            DomainId = sensor.DomainId
         });
      }

      return telemetryEvents;
   }

   private List<EventSeedDefinition> BuildEventDefinitions(
      IReadOnlyList<EventTrigger> triggers,
      IReadOnlyList<Sensor> sensors)
   {
      var definitions = new List<EventSeedDefinition>();
      const int occurrencesPerCombination = 24;
      var timelineTicks = (EventWindowEnd - EventWindowStart).Ticks;
      // Each trigger gets 24 slots, six sensors times four occurrences, so the triggers' slot
      // ranges tile the window evenly. Math.Max prevents a division by zero when there are no
      // triggers.
      var ticksPerEvent = timelineTicks / Math.Max(1, triggers.Count * occurrencesPerCombination);

      for (var triggerIndex = 0; triggerIndex < triggers.Count; triggerIndex++)
      {
         var trigger = triggers[triggerIndex];
         // Ordering by ID keeps the choice of the first six sensors the same between runs.
         var matchingSensors = sensors
            .Where(sensor => sensor.AssetTypeId == trigger.SensorTypeId)
            .OrderBy(sensor => sensor.ID)
            .Take(SensorsPerTrigger)
            .ToList();

         for (var sensorIndex = 0; sensorIndex < matchingSensors.Count; sensorIndex++)
         {
            var sensor = matchingSensors[sensorIndex];

            for (var occurrenceIndex = 0; occurrenceIndex < EventsPerSensor; occurrenceIndex++)
            {
               // Slots are numbered as if every trigger had six sensors, so gaps remain where
               // fewer sensors match. For example, trigger 1, sensor 2, occurrence 3 gives
               // (1·6+2)·4+3 = 35.
               int globalSequence = ((triggerIndex * SensorsPerTrigger + sensorIndex) * EventsPerSensor) + occurrenceIndex;
               var timestamp = EventWindowStart.AddTicks(ticksPerEvent * globalSequence);
               // Only the last occurrence of every third trigger–sensor pair stays open. For
               // trigger 1 and sensor 2 the index sum is 3, so occurrence 3 is open.
               bool isOpen = occurrenceIndex == EventsPerSensor - 1 && (triggerIndex + sensorIndex) % 3 == 0;

               definitions.Add(new EventSeedDefinition(
                  trigger,
                  sensor,
                  occurrenceIndex,
                  globalSequence,
                  timestamp,
                  isOpen));
            }
         }
      }

      return definitions;
   }

   /// <summary>
   /// Renders the first threshold criterion as "PropertyName &gt; ThresholdValue". It falls back to
   /// the trigger name when the trigger has no such criterion.
   /// </summary>
   private string FormatThresholdDescription(EventTrigger trigger)
   {
      if (trigger is not ThresholdEventTrigger thresholdTrigger)
      {
         return trigger.Name;
      }

      var criterion = thresholdTrigger.EventTriggerCriteria.OfType<ThresholdEventTriggerCriterion>().FirstOrDefault();
      return criterion is not null
         ? $"{criterion.PropertyName} > {criterion.ThresholdValue}"
         : trigger.Name;
   }

   /// <summary>
   /// SHA-256 of a fixed prefix, both ids and the occurrence, cut to 16 bytes, yields the same Guid
   /// for the same inputs on every run.
   /// </summary>
   private static Guid CreateDeterministicId(Guid triggerId, Guid sensorId, int occurrenceIndex)
   {
      var key = $"{nameof(TelemetryEventSeedProvider)}|{triggerId:D}|{sensorId:D}|{occurrenceIndex}";
      byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
      var guidBytes = new byte[16];
      Array.Copy(hash, guidBytes, guidBytes.Length);
      return new Guid(guidBytes);
   }

   /// <summary>
   /// For example, an idle-timeout trigger's occurrence 2 closes 45 + 20 = 65 minutes after its
   /// timestamp.
   /// </summary>
   private static int GetCloseDelayMinutes(EventTrigger trigger, int occurrenceIndex)
   {
      int baseDelay = trigger is ThresholdEventTrigger ? 25 : 45;
      return baseDelay + (occurrenceIndex * 10);
   }

   /// <summary>
   /// Cycles through 24 points, stepping north and west from a fixed base. Sequence 30 uses step 6,
   /// giving latitude 51.59 and longitude -0.192.
   /// </summary>
   private static GpsLocation GetDynamicLocation(int globalSequence)
   {
      double latitudeOffset = (globalSequence % 24) * 0.015;
      double longitudeOffset = (globalSequence % 24) * 0.012;
      return new GpsLocation(51.5 + latitudeOffset, -0.12 - longitudeOffset);
   }

   /// <summary>
   /// Carries one planned event from BuildEventDefinitions to Generate, which deconstructs it in
   /// positional order.
   /// </summary>
   private sealed record EventSeedDefinition(
      EventTrigger Trigger,
      Sensor Sensor,
      int OccurrenceIndex,
      int GlobalSequence,
      DateTimeOffset Timestamp,
      bool IsOpen);
}
