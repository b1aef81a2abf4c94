/*
 * Decodes one page of DMC data history into DmcMeasurement values, all inside the constructor. It
 * first reads the trailing date-time stamp and record count at the end of the page. It then builds
 * the 3-byte date encodings for each day in the wanted range and scans forward, finding records by
 * searching for those date bytes. Each match is followed by a record type byte, and only the two
 * Hp10 measurement types are decoded, from the bytes that end just before that type byte. Decoded
 * measurements land in DataHistory, and every type byte reached is added to RecordTypes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes.Dmc;

namespace Sylenix.ElectronicDosemeter.Dmc.Serialization;

internal class DmcDataHistoryProcessor
{
    /// <summary>
    /// Values of the type byte that follows each date stamp. Any byte is cast to this type, so
    /// unlisted values still appear in RecordTypes.
    /// </summary>
    internal enum DataHistoryRecordType : byte
    {
        // Not all types we deal with but we need to process all records to get to the ones we care about
        InEvent = 0x01,
        OutEvent = 0x02,
        Hp10Measurement = 0x03,
        Hp10MeasurementWithRawCounts = 0x04,
        ParameterChange = 0x0A,
        Command = 0x0E,
        SettingsChange = 0x14
    }

    private const int RECORD_COUNT_SIZE = 2;
    private const int RECORD_TYPE_SIZE = 1;
    private const int RECORD_TIME_SIZE = 3;
    private const int RECORD_DATE_SIZE = 3;
    private const int RECORD_DATE_TIME_SIZE = RECORD_TIME_SIZE + RECORD_DATE_SIZE;

    /// <summary>
    /// The slice below spans MEASUREMENT_SIZE - 1 = 14 bytes ending just before the type byte: two
    /// 4-byte floats, then the 6-byte date-time stamp.
    /// </summary>
    private const int MEASUREMENT_SIZE =
        1 + 4 + 4 + RECORD_TIME_SIZE + RECORD_DATE_SIZE; // Prefix + Hp10Dose + Hp10DoseRate + Timestamp

    /// <summary>
    /// 31 in total, so the slice is 30 bytes: dose, dose rate, four raw-count floats, then the
    /// stamp.
    /// </summary>
    private const int MEASUREMENT_WITH_RAW_COUNTS_SIZE =
        MEASUREMENT_SIZE + 4 * 4; // Prefix + Hp10Dose + Hp10DoseRate + Timestamp + 4 x float raw counts

    /// <summary>
    /// Stays null if an exception reaches the outer catch before the scan finishes.
    /// </summary>
    public DmcMeasurement[] DataHistory { get; private set; }
    /// <summary>
    /// Every type byte reached, measurement or not, in scan order; its count is compared with the
    /// page's stored record count.
    /// </summary>
    internal List<DataHistoryRecordType> RecordTypes { get; private set; } = [];
    private static readonly byte[] FIRST_END_SEQUENCE = [0xFF, 0xFE, 0xFF, 0xFE];

    private static ILogger log => LogHelper.GetLogger<DmcDataHistoryProcessor>();

    public DmcDataHistoryProcessor(
        byte[] data,
        DateTimeOffset earliestRecordDate,
        DateTimeOffset startDate,
        DateTimeOffset endDate,
        TimeSpan timeOffset
    )
    {
        log.Trace(m => m(
            "Processing Data: {0}, earliestRecordDate: {1}, startDate: {2}, endDate: {3}, timeOffset: {4}",
            data,
            earliestRecordDate,
            startDate,
            endDate,
            timeOffset
        ));

        try
        {
            // Offset of the trailing 6-byte stamp, which is followed by one type byte and a 2-byte
            // record count. For a 100-byte page: stamp 91..96, type 97, count 98..99.
            var byteOffset = data.Length
                             - RECORD_COUNT_SIZE
                             - RECORD_TYPE_SIZE
                             - RECORD_DATE_TIME_SIZE; // we get infinite data 0xFFFE at the end of the data history, so we need to adjust the offset

            // A trailing FF FE FF FE filler moves everything 4 bytes earlier; in the 100-byte
            // example that gives stamp 87..92, type 93, count 94..95.
            if (data[^4..].SequenceEqual(FIRST_END_SEQUENCE))
            {
                log.Debug("End of data history page detected. Adjusting byte offset.");
                byteOffset -= 4;
            }

            var dateBytes =
                data[byteOffset..(byteOffset
                                  + RECORD_DATE_TIME_SIZE)];
            // Starts one byte past the stamp, skipping the type byte, to reach the count.
            var recordCountBytes = data[
                ((byteOffset + 1 + RECORD_DATE_TIME_SIZE)
                 ..(byteOffset + 1 + RECORD_DATE_TIME_SIZE + RECORD_COUNT_SIZE))];
            // BitConverter decodes the count in the machine's byte order.
            var expectedCount = BitConverter.ToUInt16(recordCountBytes, 0);
            // This last stamp bounds the day range. The list below holds the 3-byte date encoding
            // of each day from earliestRecordDate up to this date that falls between startDate and
            // endDate after both are shifted back by timeOffset. Days outside that window are
            // never searched for, so their records are not read.
            var latestRecordDate = dateBytes.ToDateTimeOffset();

            // Remove date array that arent date stamps
            var listOfDateArrays = Enumerable
                .Range(0, (int)(latestRecordDate.Date - earliestRecordDate.Date).TotalDays + 1)
                .Select(i => earliestRecordDate.Date.AddDays(i))
                .Where(date => date >= (startDate - timeOffset).Date && date <= (endDate - timeOffset).Date)
                .Select(date => new DateTimeOffset(date, TimeSpan.Zero)
                    .ToDmcDateTimeBytes()[..RECORD_DATE_SIZE])
                .ToList();

            var position = 0;
            var records = new List<DmcMeasurement>();
            // Record can only be measurements OR date values OR record headers
            while (position < data.Length)
            {
                // Searches from position for each wanted date in list order and keeps the offset
                // of the first listed date found anywhere ahead, which need not be the nearest
                // match.
                var ct =
                    listOfDateArrays
                        .Select(dateBytes => data.AsSpan(position).IndexOf(dateBytes)) // indexOf returns -1 if there is no more current dates to find
                        .FirstOrDefault(index => index != -1, -1);

                if (ct == -1)
                {
                    log.Debug(m => m(
                        "No more records found in the data history page after position {0}. Stopping processing.",
                        position
                    ));
                    break;
                }

                // A matched date starts a 6-byte stamp, so stepping 6 past the match lands on the
                // type byte. Example: position 10 and ct 30 mean a match at 40, and position
                // becomes 46.
                position += ct + RECORD_DATE_TIME_SIZE;

                // A stamp at the very end of the page leaves no type byte to read.
                if (position + RECORD_TYPE_SIZE > data.Length)
                {
                    log.Error("The data is incomplete or corrupted. Cannot process further.");
                    break;
                }

                var recordType = (DataHistoryRecordType)data[position];
                RecordTypes.Add(recordType);
                log.Debug(m => m(
                    "Processing record of type {0} at position {1} at record index {2}",
                    recordType,
                    position,
                    records.Count
                ));

                if (
                    recordType is DataHistoryRecordType.Hp10Measurement
                    or DataHistoryRecordType.Hp10MeasurementWithRawCounts
                )
                {
                    var measurementDataSize = recordType == DataHistoryRecordType.Hp10Measurement
                        ? MEASUREMENT_SIZE
                        : MEASUREMENT_WITH_RAW_COUNTS_SIZE;

                    // Keeps the slice start (position - size + 1) from going negative. The record
                    // is skipped and the search resumes from the type byte.
                    if (position < measurementDataSize + 1)
                    {
                        log.Error(m => m(
                            "Unable to process record of type {0} at position {1}. The data is incomplete or corrupted. Skipping",
                            recordType,
                            position
                        ));
                        continue;
                    }

                    // With position 46 and a 15-byte size, the slice is bytes 32..45: floats at
                    // 32..39 and the matched stamp at 40..45.
                    var measurementData =
                        data[
                            ((position
                             - measurementDataSize
                             + 1)..position)]; // the +1 is to get from pointing to the record type to the start of the date because we -x from the end as x is negative
                    using var measurementStream = new MemoryStream(measurementData);
                    using var measurementReader = new BinaryReader(measurementStream);

                    try
                    {
                        var measurement = new DmcMeasurement
                        {
                            Hp10Dose = measurementReader.ReadSingle(),
                            Hp10DoseRate = measurementReader.ReadSingle()
                        };

                        if (recordType == DataHistoryRecordType.Hp10MeasurementWithRawCounts)
                        {
                            // The raw counts are read only to advance to the stamp; their values
                            // are discarded.
                            measurementReader.ReadSingle();
                            measurementReader.ReadSingle();
                            measurementReader.ReadSingle();
                            measurementReader.ReadSingle();
                        }

                        // Applies the same timeOffset shift that was used for the date window.
                        measurement.Timestamp = measurementReader.ReadDmcDateTime().UtcDateTime - (timeOffset);
                        records.Add(measurement);
                    }
                    catch (Exception ex)
                    {
                        // A read failure drops only this record, and scanning continues past its
                        // stamp.
                        log.Error(m => m(
                            "Failed to read measurement data at position {0}. Data: {1}. Skipping.",
                            position - measurementDataSize + 1,
                            measurementData
                        ), ex);
                        continue;
                    }
                }

                // Steps past the type byte before the next search.
                position++;
            }

            DataHistory = records.ToArray();
            // When the page's whole date span lies inside the requested range, no record should
            // have been filtered out. Only then is a count mismatch logged, and only as a warning.
            var expectedFiltered = earliestRecordDate >= startDate
                                   && latestRecordDate <= endDate; // We may have gotten past date 0

            if (expectedFiltered && RecordTypes.Count != expectedCount)
                log.Warn(m => m(
                    "The number of records ({0}) does not match the expected count ({1}). This can be expected if we are filtering records by date.",
                    RecordTypes.Count,
                    expectedCount
                ));
        }
        catch (Exception e)
        {
            // Any failure is logged and swallowed, so callers may see a null DataHistory or a
            // partial RecordTypes instead of an exception.
            log.Error(m => m(
                "Failed processing data history page: earliestRecordDate: {0}, startDate: {1}, endDate: {2}, timeOffset: {3}",
                earliestRecordDate,
                startDate,
                endDate,
                timeOffset
            ), e);
        }
    }
}
