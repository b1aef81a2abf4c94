/*
 * Recognizes a combined reader by its Seeed vendor ID and nRF product ID, and asks it over a
 * serial port for its type and version. GetReaderInfo writes the ASCII command "V", waits for the
 * first DataReceived event, then reads one "\n"-terminated line and deserializes it as JSON into a
 * ReaderInfoMessage whose Data is the result. The port's ReadTimeout and NewLine are swapped for
 * the query and put back after the attempt loop, and the port is reopened on each attempt.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.IO.Ports.ComPort.Internal;
using Sylenix.IO.Ports.Interfaces;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Sylenix.IO.Ports.ComPort.CombinedReader;

public static class CombinedReader
{
    public static ILogger log => LogHelper.GetLogger(typeof(CombinedReader));

    public static bool IsCombinedReader(Port port)
    {
        return port.VendorId == KnownVendorIDs.Seeed && port.ProductId == KnownProductIDs.SeeedXiaoNrf;
    }

    /// <summary>
    /// Returns null when all three attempts fail or the token is cancelled; each attempt waits at
    /// most the 1000 ms testTime for a reply.
    /// </summary>
    public static async Task<ReaderInfo> GetReaderInfo(Port port, ISerialPort serialPort, CancellationToken token)
    {
        const string getReaderInfo = "V";
        var getReaderInfoData = Encoding.ASCII.GetBytes(getReaderInfo);
        ReaderInfo readerInfo = null!;
        var attempts = 0;
        var testTime = TimeSpan.FromMilliseconds(1000);
        // Save the original timeout to restore after getting the Reader Info
        var serialReadTimeout = serialPort.ReadTimeout;
        // Save the previous NewLine value to restore after getting the Reader Info
        var serialNewLine = serialPort.NewLine;
        serialPort.NewLine = "\n";
        serialPort.ReadTimeout = (int)testTime.TotalMilliseconds;
        
        // The post-increment lets attempts take the values 1, 2 and 3 inside the loop, so the log
        // shows 1/3 to 3/3.
        while (attempts++ < 3 && readerInfo == null && !token.IsCancellationRequested)
        {
            // Closing then opening gives each attempt a freshly opened port before its buffers are
            // discarded.
            if (serialPort.IsOpen)
            {
                serialPort.Close();
            }
            
            serialPort.Open();

            using var testTimer = new CancellationTokenSource(testTime);
            // Fires on caller cancellation or after 1 s; the callback then cancels tcs, the await
            // throws and the catch logs the attempt.
            using var epdCommandTimer = CancellationTokenSource.CreateLinkedTokenSource(token, testTimer.Token);
            try
            {
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
                var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                epdCommandTimer.Token.Register(() => tcs.TrySetCanceled());
                SerialDataReceivedEventHandler? onBytesReceived = null;
                // Unsubscribes on the first received bytes so later data events leave the
                // completed task alone.
                onBytesReceived = (_, _) =>
                {
                    if (serialPort.BytesToRead > 0)
                    {
                        serialPort.DataReceived -= onBytesReceived;
                        tcs.TrySetResult(true);
                    }
                };

                serialPort.DataReceived += onBytesReceived;

                serialPort.Write(getReaderInfoData, 0, getReaderInfoData.Length);


                var success = await tcs.Task.ConfigureAwait(false);

                if (success)
                {
                    // Blocks for up to the 1000 ms ReadTimeout waiting for "\n"; a timeout
                    // exception is caught and logged.
                    var responseText = serialPort.ReadLine();
                    // Text without both braces is not parsed, leaving readerInfo null so the loop
                    // retries.
                    if (!string.IsNullOrWhiteSpace(responseText) && responseText.Contains("{") && responseText.Contains("}"))
                    {
                        var response =
                            JsonConvert.DeserializeObject<ReaderInfoMessage>(responseText);
                        readerInfo = response?.Data;
                    }

                    if (readerInfo == null)
                    {
                        log.Warn(m =>
                            m("Failed to parse reader info from response: '{0}'", responseText));
                    }
                    else
                    {
                        log.Info(m =>
                            m("Got Sylenix Combined reader info Type:{0}, Version:{1}", readerInfo.ReaderType,
                                readerInfo.Version));
                    }
                }
            }
            catch (Exception e)
            {
                log.Warn(m =>
                    m("Failed to get Sylenix Combined reader info on port {0} on attempt {1}/{2}. {3}",
                        port, attempts, 3, e.Message));
            }
        }

        serialPort.ReadTimeout = serialReadTimeout;
        serialPort.NewLine = serialNewLine;
        
        return readerInfo;
    }
}
