/*
 * Holds websocket connections to label printers and sends formatted labels to them.
 * HandleWebsocket runs a receive loop for one socket. A discovery message is answered with a
 * request to open a raw channel. The reply carrying unique_id stores the socket in the clients map
 * under that id and marks the printer online in the database, creating its row if needed. Print
 * loads a template and its printer, fills the template from a model and sends the text over the
 * stored socket. A close frame or an exception in the loop marks the printer offline, and each
 * database step opens its own service scope.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using SmartFormat;

namespace QualaNor.Modules.MeltaVio.Services;

// Used to manage  a Websocket connection with a Zebra printer https://developer.zebra.com/discussion-post/primeport-web-sockets-preview
public class LabelPrinterManager
{
    private static ILogger log => LogHelper.GetLogger<LabelPrinterManager>();

    /// <summary>
    /// Holds one socket per printer, keyed by the unique_id the printer reports; a printer that
    /// reconnects replaces and disposes its earlier socket.
    /// </summary>
    private readonly ConcurrentDictionary<string, System.Net.WebSockets.WebSocket> clients = new ConcurrentDictionary<string, System.Net.WebSockets.WebSocket>();
    private readonly IServiceScopeFactory serviceScopeFactory;


    public LabelPrinterManager(IServiceScopeFactory serviceScopeFactory)
    {
        this.serviceScopeFactory = serviceScopeFactory;
    }


    /// <summary>
    /// Returns when the socket closes or the loop throws. The normal close is handled inside
    /// ProcessMessages, so this catch only handles failures, which it logs and swallows.
    /// </summary>
    public async Task HandleWebsocket(System.Net.WebSockets.WebSocket webSocket)
    {
        try
        {
            await ProcessMessages(webSocket).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            log.Debug(m => m("Websocket processing ending {0}", e.Message));

            // The id lives only inside ProcessMessages, so it is recovered by scanning the map for
            // this socket; if a newer connection has already replaced it, nothing matches and that
            // printer stays online.
            var uniqueId = clients.FirstOrDefault(c => c.Value == webSocket).Key;
            if (uniqueId != null)
            {
                PrinterOffline(uniqueId);
            }
        }
    }

    /// <summary>
    /// Every failure case only logs a warning and returns normally, so the caller cannot tell
    /// whether a label was sent.
    /// </summary>
    public async Task Print(Guid labelPrinterTemplateId, object model)
    {
        using var scope = serviceScopeFactory.CreateScope();
        using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

        var template = db.LabelPrinterTemplates.Include(m => m.LabelPrinter).FirstOrDefault(m => m.ID == labelPrinterTemplateId);

        if (template != null)
        {
            var printer = template?.LabelPrinter;

            // Both the database flags and the live socket map are required, since a row can read
            // online while no socket is held for it.
            if (printer.IsEnabled && printer.IsOnline && clients.TryGetValue(printer.UniqueId, out var websocket))
            {
                if (websocket.State == System.Net.WebSockets.WebSocketState.Open)
                {
                    var output = Smart.Format(template.Template, model);

                    log.Trace(m => m("Sending '{0}' to the label printer with id {1}", output.ReplaceLineEndings(""), printer.UniqueId));

                    // Trailing whitespace is trimmed and one newline is appended, so "ABC
                    // \r\n\r\n" is sent as "ABC\n".
                    var bytes = Encoding.UTF8.GetBytes(output.TrimEnd() + "\n");
                    await websocket.SendAsync(new ArraySegment<byte>(bytes), System.Net.WebSockets.WebSocketMessageType.Binary, true, CancellationToken.None).ConfigureAwait(false);
                }
                else
                {
                    log.Warn(m => m("Unable to print label, as websocket state is: {0}", websocket.State));
                }
            }
            else
            {
                log.Warn(m => m("Unable to print label at this time, printer with ID: {2} status is: Online:{0}, Enabled:{1}", printer.IsOnline, printer.IsEnabled, printer.UniqueId));
            }
        }
        else
        {
            log.Warn(m => m("Unable to print label, as unable to find printer template with ID: {0}", labelPrinterTemplateId));
        }
    }

    private async Task ProcessMessages(System.Net.WebSockets.WebSocket webSocket)
    {
        // Each receive is decoded on its own, from the first response.Count bytes of this
        // 4096-byte buffer.
        var buffer = new byte[4096];
        System.Net.WebSockets.WebSocketReceiveResult response = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);

        // Set once the printer registers, so the close path knows which printer to mark offline.
        string uniqueId = null;
        while (!response.CloseStatus.HasValue)
        {
            string responseAsString = Encoding.UTF8.GetString(buffer, 0, response.Count);

            // If the JSON fails to parse, the exception leaves the loop and reaches
            // HandleWebsocket's catch.
            if (responseAsString.StartsWith("{"))
            {
                var responseAsJson = JObject.Parse(responseAsString);

                if (responseAsJson.ContainsKey("discovery_b64"))
                {
                    log.Debug(m => m("Received discovery message, sending request to open channel"));

                    var openChannel = Encoding.UTF8.GetBytes("{\"open\" : \"v1.raw.zebra.com\"}\n");
                    await webSocket.SendAsync(new ArraySegment<byte>(openChannel), System.Net.WebSockets.WebSocketMessageType.Binary, true, CancellationToken.None).ConfigureAwait(false);
                }
                else if (responseAsJson.ContainsKey("unique_id"))
                {
                    uniqueId = responseAsJson["unique_id"].Value<string>();
                    log.Debug(m => m("Received open channel response. Registering printer with id: {0}", uniqueId));

                    // If the id is already present, the update handler disposes the old socket and
                    // stores this one in its place.
                    var added = clients.AddOrUpdate(uniqueId, webSocket,
                        // On update handler, attempts to dispose of the old websocket
                        (k, v) =>
                        {
                            try
                            {
                                v.Dispose();
                            }
                            catch (Exception e)
                            {
                                log.Warn(m => m("Error disposing websocket: {0}", e.Message));
                            }

                            return webSocket;
                        });

                    if (added == webSocket)
                    {
                        RegisterPrinter(uniqueId);
                    }
                    else
                    {
                        log.Debug(m => m("Unable to register printer."));
                    }
                }
                else
                {
                    log.Debug(m => m("Unsolicited message from label printer: {0}", responseAsString));
                }
            }
            else
            {
                log.Debug(m => m("Receive unexpected reponse from printer websocket: {0}", responseAsString));
            }

            response = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
        }

        // Reached only when a close frame arrives; a socket that never registered has no printer
        // to mark offline.
        if (uniqueId != null)
        {
            PrinterOffline(uniqueId);
        }

        // Echoes the peer's close status back to complete the close handshake.
        await webSocket.CloseAsync(response.CloseStatus.Value, response.CloseStatusDescription, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Removes the socket from the map first, then sets the printer row offline with a UTC
    /// timestamp; an unknown id only affects the map.
    /// </summary>
    private void PrinterOffline(string uniqueId)
    {
        log.Debug(m => m("Printer is now offline: {0}", uniqueId));

        clients.TryRemove(uniqueId, out var _);

        using var scope = serviceScopeFactory.CreateScope();
        using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

        var printer = db.LabelPrinters.FirstOrDefault(m => m.UniqueId == uniqueId);
        if (printer != null)
        {
            printer.IsOnline = false;
            printer.LastUpdated = DateTime.UtcNow;

            db.SaveChanges();
        }
    }

    /// <summary>
    /// Upserts by unique id: an existing row is set online with a UTC timestamp, and an unknown id
    /// gets a new row holding only the id and the online flag.
    /// </summary>
    private void RegisterPrinter(string uniqueId)
    {
        using var scope = serviceScopeFactory.CreateScope();
        using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

        var printer = db.LabelPrinters.FirstOrDefault(m => m.UniqueId == uniqueId);
        if (printer != null)
        {
            log.Debug(m => m("Printer is now online: {0}", uniqueId));
            printer.IsOnline = true;
            printer.LastUpdated = DateTime.UtcNow;
        }
        else
        {
            log.Debug(m => m("Registering new printer with id: {0}", uniqueId));
            printer = new LabelPrinter {UniqueId = uniqueId, IsOnline = true};
            db.Add(printer);
        }

        db.SaveChanges();
    }
}
