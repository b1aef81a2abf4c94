/*
 * Estimates which reader type is on a port by scoring the port against every ReaderType except
 * Unknown. It picks the highest score and logs the outcome at warning or debug level.
 */
using System;
using System.Linq;
using Sylenix.IO.Ports.ComPort.Extensions;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.IO.Ports.ComPort
{
    public static class PortExtensions
    {
        /// <summary>
        /// The logger is fetched on each access because this is a property, not a cached field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<Port>();

        public static ReaderType GetReaderType(this Port port)
        {
            var confidences = Enum.GetValues<ReaderType>()
                .Except(new[] {ReaderType.Unknown})
                .Select(readerType => new
                {
                    ReaderType = readerType,
                    Confidence = port.GetConfidence(deviceType: DeviceType.Reader, readerType: readerType)
                })
                .ToArray();

            // All-zero scores, or no reader types besides Unknown, give Unknown.
            if (confidences.All(m => m.Confidence == 0))
            {
                log.Warn(m => m("We are unable to establish what type of reader is connected to COM port '{0}'.", port));
                return ReaderType.Unknown;
            }

            // Ties go to the type listed first by Enum.GetValues, because OrderByDescending is
            // stable.
            var mostConfident = confidences.OrderByDescending(x => x.Confidence).First();

            // P0 prints the confidence fraction as a whole percentage, so 0.75 shows as 75
            // percent.
            log.Debug(m => m("We have {0:P0} confidence that COM port '{1}' is a {2} reader.", mostConfident.Confidence, port, mostConfident.ReaderType.ToDisplayString()));

            return mostConfident.ReaderType;
        }
    }
}
