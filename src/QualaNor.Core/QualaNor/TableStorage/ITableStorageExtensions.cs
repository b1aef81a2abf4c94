using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QualaNor.Core.DbModels;
using QualaNor.Core.Handlers.Averaging;
using QualaNor.Providers;

namespace QualaNor.TableStorage;

public static partial class ITableStorageExtensions
{

  public static async Task<IStorageEntity> Select(this ITableStorage tableStorage, Sensor sensor, DateTime key)
    => await tableStorage.Select(sensor.SensorType.ToHandlerInfo(), sensor.ID, key).ConfigureAwait(false);

  /// <summary>
  /// The reading a sample point refers to: the sensor's own, else an air sample stored for the
  /// sensor under the air sampler's type (as the vehicle dashboard stores a vehicle's air samples).
  /// </summary>
  public static async Task<IStorageEntity> SelectSample(this ITableStorage tableStorage, Sensor sensor, DateTime key)
    => await tableStorage.Select(sensor, key).ConfigureAwait(false)
       ?? await tableStorage.Select(new QualaNor.SensorTypes.AirSampler.AirSamplerSensorType().SensorTypes.Single().ToHandlerInfo(), sensor.ID, key).ConfigureAwait(false);

  public static async Task<IEnumerable<IStorageEntity>> Select(this ITableStorage tableStorage, Sensor sensor, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
  {
    var handlerInfo = sensor.SensorType.ToHandlerInfo();
    var output = await tableStorage.Select(handlerInfo, sensor.ID, from, to, includeStartKey, includeStopKey, take).ConfigureAwait(false);
    return output;
  }

  /// <summary>
  /// Reads a sensor's measurements between two UTC times. Their timestamps stay in UTC whatever
  /// the time zone: the CSV columns that write them convert each one into the client's time zone,
  /// so a timestamp converted here as well would be shifted twice.
  /// </summary>
  public static Task<IEnumerable<IStorageEntity>> GetMeasurements(this ITableStorage tableStorage, Sensor sensor, TimeZoneInfo timeZone, DateTime from, DateTime to)
    => tableStorage.Select(sensor, from, to);

  public static async Task<int> Count(this ITableStorage tableStorage, Sensor sensor, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
  {
    var handlerInfo = sensor.SensorType.ToHandlerInfo();
    var output = await tableStorage.Count(handlerInfo, sensor.ID, from, to, includeStartKey, includeStopKey).ConfigureAwait(false);
    return output;
  }

  public static async Task<IEnumerable<IStorageEntity>> SelectAverages(this ITableStorage tableStorage, Sensor sensor, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
  {
    // A null end means the span runs up to now. For example, a start ten days ago with no end
    // gives 10 days.
    var fromToDifference = ((to ?? DateTime.UtcNow) - from).TotalDays;

    // A span of one day or less reads raw readings, with the caller's take passed through.
    if (fromToDifference <= 1)
    {
      var rawData = await tableStorage.Select(sensor, from, to, includeStartKey, includeStopKey, take).ConfigureAwait(false);
      return rawData;
    }

    // A span over one day but under 2 days uses 5-minute averages. From 2 days up to under 28 days it
    // uses hourly averages, and 28 days or more uses daily averages.
    AveragePeriod avgPeriod = fromToDifference switch
    {
      < 2 => AveragePeriod.Average5m,
      < 28 => AveragePeriod.Average1h,
      _ => AveragePeriod.Average1d,
    };

    var handlerInfo = AverageHandler.GetHandlerInfo(sensor.SensorType, avgPeriod.ToTimeSpan());
    var output = await tableStorage.Select(handlerInfo, sensor.ID, from, to, includeStartKey, includeStopKey).ConfigureAwait(false);
    return output;
  }

  public static async Task<IStorageEntity> GetMostRecent(this ITableStorage tableStorage, Sensor sensor)
    => await tableStorage.GetMostRecent(sensor.SensorType.ToHandlerInfo(), sensor.ID).ConfigureAwait(false);

  public static async Task<IStorageEntity> GetOldest(this ITableStorage tableStorage, HandlerInfo handlerInfo, Guid sensorId)
  {
    // This reads from the earliest possible key and takes one entity. It returns null when the
    // sensor has no readings.
    var result = await tableStorage.Select(handlerInfo, sensorId, DateTime.MinValue, null, true, true, 1).ConfigureAwait(false);
    return result.FirstOrDefault();
  }

  public static IAsyncEnumerable<IEnumerable<IStorageEntity>> SelectChunks(
    this ITableStorage tableStorage,
    HandlerInfo handlerInfo,
    Guid sensorId,
    DateTime from,
    DateTime? to,
    int chunkSize)
  {
    return SelectChunks(tableStorage, handlerInfo, sensorId, from, to, true, true, chunkSize);
  }

  /// <summary>
  /// Pages through readings in chunks. Each chunk starts at the last timestamp of the previous one.
  /// The caller's includeStartKey applies only to the first chunk, and later chunks exclude that
  /// key so the boundary reading is not returned twice.
  /// </summary>
  public static async IAsyncEnumerable<IEnumerable<IStorageEntity>> SelectChunks(this ITableStorage tableStorage,
                                                                           HandlerInfo handlerInfo,
                                                                           Guid sensorId,
                                                                           DateTime from,
                                                                           DateTime? to,
                                                                           bool includeStartKey,
                                                                           bool includeStopKey,
                                                                           int chunkSize)
  {
    ArgumentNullException.ThrowIfNull(tableStorage);
    if (chunkSize <= 0)
    {
      throw new ArgumentOutOfRangeException(nameof(chunkSize));
    }

    bool currentIncludeStartKey = true;
    var key = from;

    while (true)
    {
      bool startKeyForChunk = currentIncludeStartKey && includeStartKey;
      IEnumerable<IStorageEntity> chunk = await tableStorage.Select(handlerInfo, sensorId, key, to, startKeyForChunk, includeStopKey, chunkSize).ConfigureAwait(false);

      // Only an empty chunk ends the stream, so the final round is always one query that returns
      // nothing.
      if (!chunk.Any())
      {
        break;
      }

      yield return chunk;

      key = chunk.Last().Timestamp;
      currentIncludeStartKey = false;
    }
  }

}
