/*
 * Collects the device's data history headers for a time window by walking a chain of headers
 * backward through device memory. The first header comes from a DmcDataHistoryInfoResponse request
 * sent without request data. Each later header is read from the ten bytes just below the current
 * header's corrected start address. ValidateAndAddNextRecord corrects each header's addresses,
 * keeps the header when its clock is not after the window end, and decides whether the walk goes
 * on. The walk stops when a clock is before the window start, a start address is zero, or a read
 * is short or cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.ElectronicDosemeter.Dmc.Extensions;

internal static class DmcDeviceExtensions
{
    /// <summary>
    /// Byte length of one stored header. It is also the read count and the distance below a start
    /// address at which the previous header is read.
    /// </summary>
    const byte DATA_HISTORY_HEADER_SIZE = 10;

    public static async Task<List<DmcDataHistoryInfoResponse>> GetDataHistoryInfo(this DmcDevice device,
        System.DateTime startTime,
        System.DateTime endTime,
        TimeSpan timeOffset,
        CancellationToken cancellationToken)
    {
        var log = LogHelper.GetLogger<DmcDevice>().WithFormat($"{device.DisplayName} | {{0}}");

        log.Info(m => m("Getting data history info for dates {0} to {1} on device {2}, with time offset {3}", startTime,
            endTime, device.DisplayName, timeOffset));

        var linkedListHeaders = new List<DmcDataHistoryInfoResponse>();

        var firstResponse =
            await device.SendRequest<DmcDataHistoryInfoResponse>(cancellationToken).ConfigureAwait(false);

        var dataHistoryNextItem = firstResponse;
        if (dataHistoryNextItem is not null)
        {
            // Only the first header gets this extra 4 on its end address; every header, this one
            // included, gets 2 more in ValidateAndAddNextRecord.
            dataHistoryNextItem.EndAddress += 4;
        }

        // Both window bounds are shifted by timeOffset before they are compared with header
        // clocks.
        while (ValidateAndAddNextRecord(startTime.Add(timeOffset), endTime.Add(timeOffset), log, linkedListHeaders, dataHistoryNextItem))
        {
            var firstAddressOfNext = dataHistoryNextItem!.StartAddress;

            // move the start address back to the proper position
            var headerAddress = firstAddressOfNext - DATA_HISTORY_HEADER_SIZE;

            log.Debug(m => m("Reading data history header #{0}... (offset {1:X4}, count {2:X2})",
                linkedListHeaders.Count, headerAddress, DATA_HISTORY_HEADER_SIZE));
            
            var dataHistoryNextItemResponse =
                await device.SendRequest<DmcDataHistoryItemResponse>(
                    new DmcReadDataHistoryRequestData((ushort)headerAddress, DATA_HISTORY_HEADER_SIZE),
                    cancellationToken).ConfigureAwait(false);
            
            // A reply shorter than one header ends the walk below; a longer reply is accepted.
            if (dataHistoryNextItemResponse.Data.Length >= DATA_HISTORY_HEADER_SIZE)
            {
                try
                {
                    // keep only the last header-sized bytes
                    using var memoryStream =
                        new MemoryStream(dataHistoryNextItemResponse.Data[^DATA_HISTORY_HEADER_SIZE..]);
                    using var binaryReader = new BinaryReader(memoryStream);

                    dataHistoryNextItem = new DmcDataHistoryInfoResponse();
                    dataHistoryNextItem.Deserialize(binaryReader);
                    
                    log.Debug(m => m("Read data history header #{0}. (offset {1:X4}, count {2:X2})", linkedListHeaders.Count, 
                        headerAddress, DATA_HISTORY_HEADER_SIZE));
                    
                }
                catch (Exception ex)
                {
                    log.Error(m => m(
                        "Failed to deserialize data history header at offset {0:X4}. Dose profile data may be corrupted. Error: {1}",
                        headerAddress, ex.Message));
                    // When a header cannot be parsed, the most recently kept header, whose link
                    // led here, is dropped as well; the null item then ends the loop at the next
                    // check.
                    if (linkedListHeaders.Count > 0)
                    {
                        linkedListHeaders.RemoveAt(linkedListHeaders.Count - 1);
                    }
                    dataHistoryNextItem = null;
                }
            }
            else
            {
                log.Debug(m => m(
                "Data history header #{0} at offset {1:X4} is too short ({2} bytes, expected {3}). Assume we have reached the end of the data history.",
                linkedListHeaders.Count, headerAddress, dataHistoryNextItemResponse.Data.Length, DATA_HISTORY_HEADER_SIZE));

                dataHistoryNextItem = null;
            }
        }

        return linkedListHeaders;
    }

    /// <summary>
    /// Corrects one header's addresses and keeps the header in the list when its clock is at or
    /// before endTime. Returns true only when its clock is at or after startTime and its corrected
    /// start address is above zero. Example: a start address of 0x0120 becomes 0x011C, so the
    /// caller reads the previous header at 0x0112.
    /// </summary>
    private static bool ValidateAndAddNextRecord(System.DateTime startTime, System.DateTime endTime,
        ILogger log, 
        List<DmcDataHistoryInfoResponse> linkedListHeaders, DmcDataHistoryInfoResponse? dataHistoryNextItem)
    {
        bool foundPreviousStartTime = false;
        if (dataHistoryNextItem == null)
        {
            log.Debug(m => m("No more data history headers found. Process ends."));
            return false;
        }
        dataHistoryNextItem.EndAddress += 2;
        // Start addresses below 4 are left unchanged; only a start of exactly 0 stops the walk at
        // the check below.
        if (dataHistoryNextItem.StartAddress >= 4)
        {
            dataHistoryNextItem.StartAddress -= 4;
        }
	
        // Inclusion is decided before the continue test, so the header whose clock falls before
        // startTime is still kept, and it is the one that ends the walk.
        if (dataHistoryNextItem.Clock <= endTime)
        {
            linkedListHeaders.Add(dataHistoryNextItem);
            log.Debug(m => m("Next data history header found with address {0:X4} ({1} bytes) and enddate {2}",
                dataHistoryNextItem.StartAddress,
                dataHistoryNextItem.EndAddress - dataHistoryNextItem.StartAddress + 6,
                dataHistoryNextItem.Clock));
        }
        else
        {
            log.Debug(m =>
                m("Data history header {0:X4} is before start time {1}. Skipping.", dataHistoryNextItem.StartAddress,
                    startTime));
        }

        if (dataHistoryNextItem.Clock >= startTime && dataHistoryNextItem.StartAddress > 0)
        {
            foundPreviousStartTime = true;
        }
        else
        {
            log.Debug(m => m("Data history header {0:X4} is out of range, {1}. Process ends.",
                dataHistoryNextItem.StartAddress, dataHistoryNextItem.Clock));
        }

        return foundPreviousStartTime;
    }
}
