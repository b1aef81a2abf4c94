/*
 * Writes captured endpoint traffic to a text file. FileStart writes a header of comment lines and
 * starts the stopwatch. Each WriteBytes call then serializes the bytes with the milliseconds since
 * the previous write, and may add an hourly progress comment. Comment lines begin with ';', which
 * the replay reader skips.
 */
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync;
using System.Diagnostics;

namespace QualaNor.Core.Endpoints.Logging.Recording;

public class EndpointLogFileWriter : IDisposable
{
    public const string DATE_TIME_FORMAT = "yyyy-MM-ddTHH-mm-ssZ";
    public const char COMMENT_INDICATOR = ';';
    private readonly Stopwatch deltaTimeStopwatch;
    private readonly StreamWriter streamWriter;
    private readonly DateTime startDateTimeOfLog;
    private DateTime previousCommentTime;

    public EndpointLogFileWriter(string filePath, DateTime startDateTimeOfLog)
    {
        streamWriter = new StreamWriter(filePath);
        this.startDateTimeOfLog = startDateTimeOfLog;
        previousCommentTime = DateTimeProvider.Current.UtcNow;
        deltaTimeStopwatch = new Stopwatch();
    }

    public void Dispose()
    {
        streamWriter.Dispose();
    }

    public void FileStart(string logStartTime, InboundEndpoint endpoint)
    {
        WriteComment("");
        WriteComment("Log Start: " + logStartTime);
        WriteComment("Provider: " + endpoint.ProviderName);
        WriteComment("");
        // Until this runs the stopwatch reads zero, so a WriteBytes call made before FileStart
        // records a delay of 0.
        deltaTimeStopwatch.Start();
    }

    public void WriteBytes(ReadOrWrite readOrWrite, byte[] byteArray)
    {
        // Elapsed time is read before Restart, so each line holds the gap since the previous
        // write, or since FileStart for the first write.
        var timeSinceLastWrite = deltaTimeStopwatch.ElapsedMilliseconds;
        deltaTimeStopwatch.Restart();
        var logLine = new EndpointLogLine
        {
            Bytes = byteArray,
            DelayMs = timeSinceLastWrite,
            ReadOrWrite = readOrWrite
        };

        var serializedString = EndpointLogLineConverter.Serialize(logLine);

        streamWriter.WriteLine(serializedString);
        PeriodicComment();
    }

    private void PeriodicComment()
    {
        var utcNowService = DateTimeProvider.Current;
        var utcNow = utcNowService.UtcNow;
        var elapsedTimeSinceComment = utcNow - previousCommentTime;

        // This is checked only when bytes are written, so a quiet connection gets no hourly
        // comment.
        if (elapsedTimeSinceComment >= TimeSpan.FromHours(1))
        {
            // Days and Hours are components of the span, so 26 hours since the start prints Days:1
            // Hours:2.
            var delta = utcNow - startDateTimeOfLog;
            WriteComment($"Days:{delta.Days}\tHours:{delta.Hours}\t{utcNow.ToString(DATE_TIME_FORMAT)}");
            previousCommentTime = utcNow;
        }
    }

    private void WriteComment(string comment)
    {
        string commentLine = string.IsNullOrEmpty(comment) ? $"{COMMENT_INDICATOR}" : $"{COMMENT_INDICATOR}\t{comment}";
        streamWriter.WriteLine(commentLine);
    }
}
