using System.Linq;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes.Epd;
using QualaNor.Providers;

namespace Sylenix.EpdReader.Extensions;

public static class EpdDeviceProfileExtensions
{
    #region Private Static Members

    #region MK2

    private const int MK2_PROFILE_BLOCKSIZE = 30;
    private const int MK2_PROFILE_MAXINDEX = 1754;
    private const short MK2_PROFILE_MARKER_SIZE = 16;

    private static ILogger log => LogHelper.GetLogger<EpdDevice>();

    /// <summary>
    /// Private class to keep track of dose profile records.
    /// </summary>
    internal class DoseProfileRecord
    {
        public uint EpdTime;
        public long Hp10;
        public long Hp07;
        public ushort Interval;
    }

    /// <summary>
    /// Private class to handle state while reading MK2 profile data off-device.
    /// </summary>
    internal class Mk2ProfileBlockProcessor
    {
        private readonly Mk2ReadDoseProfileDetailsResponse details;

        // List to store history of data left when an end marker is found
        private List<byte> history;
        public List<byte> History => history;

        private TimeSpan timeAdjust;

        // Index for processing Measurements, which lags behind adding data to History
        private int processIndex;
        private int markerCount;
        private DoseProfileRecord lastEntry;
        private DoseProfileRecord currentEntry;

        // Meant to track the clock from one entry to the next, which is needed to calculate elapsed time
        private uint lastClock;

        public Mk2ProfileBlockProcessor(Mk2ReadDoseProfileDetailsResponse detailsResponse, TimeSpan timeAdjustment)
        {
            this.details = detailsResponse;
            this.history = new List<byte>(details.Length);
            this.timeAdjust = timeAdjustment;
            this.currentEntry = new DoseProfileRecord();
            // The rebuild starts from the current totals reported by the device, with each delta
            // stepping back to an older entry.
            this.lastEntry = new DoseProfileRecord()
            {
                EpdTime = detailsResponse.EpdClock.SecondsSinceEpoch,
                Interval = detailsResponse.Interval,
                Hp10 = detailsResponse.DoseHp10,
                Hp07 = detailsResponse.DoseHp07
            };
            this.lastClock = detailsResponse.EpdClock.SecondsSinceEpoch;
        }

        public bool ProcessBlock(Mk2ReadDoseProfileBlockResponse block)
        {
            bool processLoopComplete = true;

            // Now look for the EndMarker
            var oldCount = this.history.Count;
            this.history.AddRange(block.Data);
            // The search restarts MK2_PROFILE_MARKER_SIZE bytes before the old end, and
            // markerCount carries over between calls. Together these let a run of 0xFF bytes split
            // across two blocks still be recognised as the marker.
            var searchIndex = oldCount - MK2_PROFILE_MARKER_SIZE;
            searchIndex = searchIndex < 0 ? 0 : searchIndex;
            var endMarkerIndex = FindEndMarker(searchIndex);
            if (endMarkerIndex >= 0)
            {
                processLoopComplete = false;

                // We're done, so trim off the marker
                this.history.RemoveRange(endMarkerIndex, this.history.Count - endMarkerIndex);
            }

            // Returns false once the end marker is found and removed. The caller inverts this to
            // stop reading further blocks.
            return processLoopComplete;
        }

        public bool ProcessMeasurements(IList<EpdMeasurement> measurements, int recordsToProcess, uint startTime, uint endTime)
        {
            var processLoopComplete = false;

            // Go through the block to build up the current history, and translate bits into profile records
            // During the time the history is no more than 16 (end marker size) longer than the HistoryProcessIndex, keep going
            var historyLength = this.history.Count;
            // recordsToProcess caps the work per call to the number of bytes just read, so
            // decoding keeps pace with the blocks fetched.
            while (!processLoopComplete && recordsToProcess > 0 && this.processIndex < historyLength)
            {
                // Get the next block and determine if there's enough data to process a full delta value
                // If there's enough data, get the number of expected bytes and compare with the actual addition
                // Each index in data can be 0b00, taking 0 bytes, 0b01 taking 1 byte, 0b10 taking 2 bytes, and 0b11 taking 3 bytes
                var deltaHeader = this.history[this.processIndex];
                recordsToProcess--;

                var dataSize =
                    (byte)((deltaHeader & 0xC0) >> 6) + // Epd Time, contained in last 2 bits
                    (byte)((deltaHeader & 0x30) >> 4) + // Interval, contained in 3rd and 2nd to last bits
                    (byte)((deltaHeader & 0x0C) >> 2) + // Hp10, contained in 3rd and 2nd bits
                    (byte)(deltaHeader & 0x03); // Hp07, contained in first 2 bits

                // A record needs its header byte plus dataSize bytes, at processIndex through
                // processIndex + dataSize. When these are not all present, processIndex stays on
                // the header so the record is retried after the next block. The record still
                // counts against recordsToProcess.
                if (this.processIndex + dataSize >= historyLength)
                    break;

                // We have data, so process it
                this.currentEntry = ReadProfileDelta(ref this.processIndex);

                // Interval is kept as a running value in lastEntry. A non-zero delta in the
                // current entry is subtracted from it, and later entries without their own time
                // use the result.
                if (currentEntry.Interval != 0)
                    this.lastEntry.Interval -= currentEntry.Interval;

                // Time is easy - it either doesn't exist in this entry, or it's the delta value; if not available, it's the interval
                var deltaTime = currentEntry.EpdTime == 0 ? (uint)(lastEntry.Interval << 1) : currentEntry.EpdTime;

                // A set sign bit on the delta marks a clock reset
                var hitClockReset = (deltaTime & 0x80000000) != 0;
                if (!hitClockReset)
                    this.lastClock = deltaTime > this.lastClock ? 0 : this.lastClock - deltaTime;

                // Entries whose rebuilt clock is 60 or less are skipped entirely; the doses in
                // lastEntry are not updated for them either.
                if (this.lastClock > 60)
                {
                    // Device only has 24 bit DoseHp10/Hp07
                    this.lastEntry.EpdTime = this.lastClock;
                    // Hp10 is a long holding the uint delta, so subtracting a sign-extended value
                    // only works after masking to the device's 24 bits. For example, (1000 -
                    // 0xFFFFFF38) & 0xFFFFFF = 1200, so a delta of -200 adds 200.
                    this.lastEntry.Hp10 = (this.lastEntry.Hp10 - currentEntry.Hp10) & 0xFFFFFF;
                    this.lastEntry.Hp07 = (this.lastEntry.Hp07 - currentEntry.Hp07) & 0xFFFFFF;

                    // Only push entries into the list when no clock reset was hit and they fall in the requested range
                    if (!hitClockReset && this.lastEntry.EpdTime <= endTime)
                    {
                        if (this.lastEntry.EpdTime >= startTime)
                        {
                            var timestamp = new EpochTimeStamp(this.lastEntry.EpdTime);
                            var measurement = new EpdMeasurement
                            {
                                Timestamp = timestamp.Value.Add(timeAdjust),
                                Hp10Dose = this.lastEntry.Hp10,
                                Hp07Dose = this.lastEntry.Hp07
                            };

                            measurements.Add(measurement);
                        }
                        else
                        {
                            // Walking backwards, the first entry older than startTime means every
                            // later entry is older too. This signals the caller to stop reading
                            // blocks.
                            processLoopComplete = true;
                        }
                    }
                }
            }

            return processLoopComplete;
        }

        /// <summary>
        /// Looks for the "end marker" 16 repeated bytes of 0xFF
        /// Starting at a given index, step through the history until the marker is found
        /// </summary>
        /// <param name="startIndex">Index to start looking for the end marker</param>
        /// <returns>The found index - or -1 if not found</returns>
        private int FindEndMarker(int startIndex)
        {
            var result = -1;
            for (var i = startIndex; i < this.history.Count; i++)
            {
                var b = this.history[i];
                if (b == 0xFF)
                {
                    // markerCount persists across calls, so it counts consecutive 0xFF bytes over
                    // the whole history, not just within one search.
                    this.markerCount++;
                    if (this.markerCount >= MK2_PROFILE_MARKER_SIZE)
                    {
                        result = i - MK2_PROFILE_MARKER_SIZE + 1;
                        break;
                    }
                }
                else
                {
                    this.markerCount = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Read a single profile entry delta from the byte stream.
        /// </summary>
        /// <param name="index">Index of the current profile position</param>
        /// <returns>The delta record, holding HP10, HP07, Interval, and EpdTime</returns>
        private DoseProfileRecord ReadProfileDelta(ref int index)
        {
            // The header holds four 2-bit byte counts. From high bits to low they are for EpdTime,
            // Interval, Hp10 and Hp07, and the values follow in that order.
            var deltaHeader = History[index++];
            return new DoseProfileRecord
            {
                EpdTime = ReadProfileValue(ref index, (byte)((deltaHeader & 0xC0) >> 6)),
                Interval = (ushort)ReadProfileValue(ref index, (byte)((deltaHeader & 0x30) >> 4)),
                Hp10 = ReadProfileValue(ref index, (byte)((deltaHeader & 0x0C) >> 2)),
                Hp07 = ReadProfileValue(ref index, (byte)(deltaHeader & 0x03))
            };
        }

        /// <summary>
        /// Read an individual profile value from the stream, and advance 1, 2, or 3 bytes (depending on size).
        /// </summary>
        /// <param name="index">Index of the current profile position</param>
        /// <param name="size">Type of data - 0 = 0, 1 = 2^7, 2 = 2^15, 3 = 2^23</param>
        /// <returns>The uint delta value</returns>
        private uint ReadProfileValue(ref int index, byte size)
        {
            uint result = 0;

            if (size > 0)
            {
                // Sign extend here if necessary
                if ((History[index] & 0x80) != 0)
                    result = 0xFFFFFFFF;

                // Read up until 2^7, 2^15, or 2^23
                while (size-- > 0)
                {
                    result = (result << 8) | History[index];

                    index++;
                }
            }

            return result;
        }
    }

    #endregion

    #region TruDose Range & Profiles

    private static readonly RecordType[] DOSE_RECORD_TYPES = new RecordType[]
    {
        RecordType.Dose,
        RecordType.DoseWarn,
        RecordType.DoseAlarm,
        RecordType.DoseOverrange,
        RecordType.RateWarn,
        RecordType.RateAlarm,
        RecordType.RateOverrange,
        RecordType.DoseCleared,
        RecordType.Issue,
    };

    private const int TRUDOSE_PROFILE_BATCHSIZE = 26;
    private const int TRUDOSE_PROFILE_MAXINDEX = 2048;

    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// Reads the profile data off a connected EPD, from the passed start date, and sending the measurement
    /// events back via the onMeasurementReceived callback.
    /// </summary>
    public static async Task ReadDoseProfile(this EpdDevice epdDevice, CancellationToken token, DateTime startTimeUtc, DateTime endTimeUtc, DateTime readTime, TimeSpan timeAdjust, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task>? onProgressPercent = null)
    {
        if (epdDevice.IsTruDose())
        {
            await ReadTruDoseProfile(epdDevice, startTimeUtc, endTimeUtc, onMeasurementReceived, onProgressPercent, token).ConfigureAwait(false);
        }
        else
        {
            await ReadMk2DoseProfile(epdDevice, startTimeUtc, endTimeUtc, readTime, timeAdjust, onMeasurementReceived, onProgressPercent, token).ConfigureAwait(false);
        }
    }

    private static async Task ReadMk2DoseProfile(EpdDevice epdDevice, DateTime startTimeUtc, DateTime endTimeUtc, DateTime readTime, TimeSpan timeAdjust, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task>? onProgressPercent, CancellationToken token)
    {
        // Bulk doses
        var measurements = new List<EpdMeasurement>();

        // Fix start time
        var startClock = new EpochTimeStamp { Value = startTimeUtc.Add(-timeAdjust) };
        var endClock = new EpochTimeStamp { Value = endTimeUtc.Add(-timeAdjust) };

        onProgressPercent?.Invoke(0);

        // Fetch the device profile
        var command = new Command(CommandLayer.Mk2.CommandId.Read_ProfileDetails, null);
        var readDetailsResponse = await epdDevice.SendCommand<Mk2ReadDoseProfileDetailsResponse>(command, token).ConfigureAwait(true);

        UInt16 offset = 0;
        var processLoopComplete = false;

        // Create a processor to rebuild the profile from the device
        var blockProcessor = new Mk2ProfileBlockProcessor(readDetailsResponse, timeAdjust);

        while (!processLoopComplete && offset < MK2_PROFILE_MAXINDEX)
        {
            // Be stingy with blocks to make sure we don't miss an end marker
            var numberOfBytes = (byte)Math.Min(MK2_PROFILE_BLOCKSIZE, MK2_PROFILE_MAXINDEX - (offset % MK2_PROFILE_MAXINDEX));
            // The device keeps its profile in a ring of MK2_PROFILE_MAXINDEX bytes, so the read
            // position starts at FirstOffset and wraps. With FirstOffset 1740 and offset 30, the
            // request goes to (1740 + 30) % 1754 = 16.
            var blockRequestData = new Mk2ReadDoseProfileBlockRequest
            {
                Offset = (UInt16)((readDetailsResponse.FirstOffset + offset) % MK2_PROFILE_MAXINDEX),
                NumberOfBytes = numberOfBytes
            };

            var blockRequest = new Command(CommandLayer.Mk2.CommandId.Read_DoseProfile, blockRequestData);
            var blockResponse = await epdDevice.SendCommand<Mk2ReadDoseProfileBlockResponse>(blockRequest, token).ConfigureAwait(true);

            offset += numberOfBytes;

            processLoopComplete = !blockProcessor.ProcessBlock(blockResponse);
            processLoopComplete |= blockProcessor.ProcessMeasurements(measurements, numberOfBytes, startClock.SecondsSinceEpoch, endClock.SecondsSinceEpoch);

            // 0.057012543 is about 100 / 1754, so an offset of 1754 gives 100 percent. The task
            // this returns is not awaited.
            onProgressPercent?.Invoke(Math.Round(0.057012543f * offset));
        }

        // All MK2 measurements are handed over in a single call, after the loop ends, in
        // newest-first order.
        await onMeasurementReceived(new MeasurementReceivedEventArgs(epdDevice.SerialNumberInt.ToString(), epdDevice.ConnectionInfo.SensorType, measurements.ToArray())).ConfigureAwait(false);

        if (onProgressPercent != null)
            await onProgressPercent(100).ConfigureAwait(false);
    }

    private static async Task ReadTruDoseProfile(EpdDevice epdDevice, DateTime startTimeUtc, DateTime endTimeUtc, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task>? onProgressPercent, CancellationToken token)
    {
        onProgressPercent?.Invoke(0);

        var taskList = new List<Task>();

        var startIndexRequest = new ReadDoseProfileStartIndexRequest
        {
            StartTime = new EpochTimeStamp { Value = startTimeUtc },
            EndTime = new EpochTimeStamp { Value = endTimeUtc }
        };

        var commands = new Command[3]
        {
            new Command(CommandLayer.TruDose.CommandId.DoseProfileStartIndex, startIndexRequest, true),
            new Command(CommandLayer.TruDose.CommandId.DoseProfileConfig, null, true),
            new Command(CommandLayer.TruDose.CommandId.EpdIdentitiesId, null, true)
        };

        var commandResponses = await epdDevice.SendCommands(commands, token).ConfigureAwait(true);

        var startIndexResponse = commandResponses[0] as ReadDoseProfileStartIndexResponse;
        var configResponse = commandResponses[1] as ReadDoseProfileConfigResponse;
        var idsResponse = commandResponses[2] as ReadEpdIndentitiesResponse;

        // Bail out if there are no measurands recorded - this means profile has not been enabled.
        if (configResponse!.NumberOfMeasurands > 0)
        {
            // On the neutron variant, the Hp10 slot carries Hp10G and the Hp07 slot carries Hp10N.
            var isNeutron = idsResponse!.EpdVariant == IdentityEpdType.TruDoseNeutron;

            var recordsHp10 = isNeutron ? configResponse.MeasurandIds.Contains(MeasurandType.Hp10G) : configResponse.MeasurandIds.Contains(MeasurandType.Hp10);
            var recordsHp07 = isNeutron ? configResponse.MeasurandIds.Contains(MeasurandType.Hp10N) : configResponse.MeasurandIds.Contains(MeasurandType.Hp07);

            var hp10Type = isNeutron ? MeasurandType.Hp10G : MeasurandType.Hp10;
            var hp07Type = isNeutron ? MeasurandType.Hp10N : MeasurandType.Hp07;

            var batchSize = (double)TRUDOSE_PROFILE_BATCHSIZE;
            // These hold the last record seen for each measurand and carry over from one timestamp
            // group and batch to the next. A group without a value repeats the previous value.
            CommandLayer.TruDose.DoseProfileRecord? lastHp07Record = null;
            CommandLayer.TruDose.DoseProfileRecord? lastHp10Record = null;

            // Records are fetched in batches of TRUDOSE_PROFILE_BATCHSIZE. With 60 records there
            // are 3 batches, of 26, 26 and 8 records.
            for (var batch = 0; batch < Math.Ceiling(startIndexResponse!.NumberOfRecords / batchSize); batch++)
            {
                var offset = batch * batchSize;
                var numberOfRecords = (byte)Math.Min(batchSize, startIndexResponse.NumberOfRecords - offset);

                var byIndexRequest = new ReadDoseProfileByIndexRequest
                {
                    StartIndex = (UInt16)((startIndexResponse.StartIndex + offset) % TRUDOSE_PROFILE_MAXINDEX),
                    NumberOfRecords = numberOfRecords
                };

                var byIndexCommand = new Command(CommandLayer.TruDose.CommandId.DoseProfileByIndex, byIndexRequest, true);

                var byIndexResponse = await epdDevice.SendCommand<ReadDoseProfileByIndexResponse>(byIndexCommand, token).ConfigureAwait(true);

                // Build into measurement structures, then only use those that contain values for the types configured by the device
                // See https://stackoverflow.com/questions/23266915/how-to-group-by-multiple-fields-using-linq
                var measurements = byIndexResponse!.DoseProfileRecords
                    .Where(m => DOSE_RECORD_TYPES.Contains(m.RecordType))
                    .OrderBy(m => m.TimeStamp.Value)
                    .GroupBy(m => m.TimeStamp.Value)
                    .Select(m =>
                    {
                        var first = m.First();


                        // A DoseCleared or Issue record stands in for both measurands. It sets
                        // both doses and record types from that one record.
                        if (first.RecordType == RecordType.DoseCleared || first.RecordType == RecordType.Issue)
                        {
                            lastHp10Record = first;
                            lastHp07Record = first;
                        }
                        else
                        {
                            // Take the record for each measurand in this group,
                            // or keep the last known one if the group has none
                            lastHp10Record = m.FirstOrDefault(r => r.MeasurandId == hp10Type) ?? lastHp10Record!;
                            lastHp07Record = m.FirstOrDefault(r => r.MeasurandId == hp07Type) ?? lastHp07Record!;
                        }

                        var result = new
                        {
                            Timestamp = m.Key,
                            Hp07Dose = lastHp07Record?.Value,
                            Hp07RecordType = lastHp07Record?.RecordType,
                            Hp10Dose = lastHp10Record?.Value,
                            Hp10RecordType = lastHp10Record?.RecordType
                        };


                        return result; // return an anon obj
                    })
                    .Where(m => (m.Hp07Dose.HasValue || !recordsHp07) && (m.Hp10Dose.HasValue || !recordsHp10)) // Stop recording until initial values are found
                    .Select(m => new EpdMeasurement
                    {
                        Timestamp = m.Timestamp,
                        // If the dose has a value, use it, otherwise default to 0
                        Hp07Dose = m.Hp07Dose ?? 0,
                        Hp10Dose = m.Hp10Dose ?? 0,

                        // Event triggers per record
                        Hp07DoseAlarm = m.Hp07RecordType == RecordType.DoseAlarm,
                        Hp10DoseAlarm1 = m.Hp10RecordType == RecordType.DoseAlarm,
                        Hp10DoseAlarm2 = m.Hp10RecordType == RecordType.DoseWarn,
                        OverrangeAlarm =
                            m.Hp07RecordType == RecordType.DoseOverrange ||
                            m.Hp07RecordType == RecordType.RateOverrange ||
                            m.Hp10RecordType == RecordType.DoseOverrange ||
                            m.Hp10RecordType == RecordType.RateOverrange,
                        Hp10DoseRateAlarm1 = m.Hp10RecordType == RecordType.RateAlarm,
                        Hp07DoseRateAlarm = m.Hp07RecordType == RecordType.RateAlarm
                    })
                    .ToArray();

                if (measurements.Any())
                {
                    // Handler tasks start per batch but are only awaited together at the end. This
                    // means handler calls can overlap with each other and with further device
                    // reads.
                    taskList.Add(onMeasurementReceived(new MeasurementReceivedEventArgs(epdDevice.SerialNumberInt.ToString(), epdDevice.ConnectionInfo.SensorType, measurements)));
                }

                // With 60 records, the last batch has offset 52 and 8 records, which gives 100 /
                // 60 * 60 = 100 percent.
                onProgressPercent?.Invoke(Math.Round(100f / startIndexResponse.NumberOfRecords * (offset + numberOfRecords)));
            }
        }
        else
        {
            log.Warn("Attempting to read profile, when profile is not enabled on the EPD");
        }

        if (onProgressPercent != null)
            await onProgressPercent(100).ConfigureAwait(false);

        // The final progress of 100 is reported before the pending handler tasks finish.
        await Task.WhenAll(taskList).ConfigureAwait(false);
    }

    #endregion
}
