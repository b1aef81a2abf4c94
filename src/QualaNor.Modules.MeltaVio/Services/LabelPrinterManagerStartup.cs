/*
 * Adds middleware that takes over requests to the label printer path, accepts them as websockets
 * with a fixed subprotocol and hands the open socket to the LabelPrinterManager from the
 * application services; requests to any other path go on to the next middleware.
 */
using Sylenix.Logging;
using System.Net.WebSockets;

namespace QualaNor.Modules.MeltaVio.Services
{
    public static class LabelPrinterManagerStartup
    {
        public const string LABEL_PRINTER_WEBSOCKET_PATH = "/LabelPrinters/ws";

        private static ILogger log => LogHelper.GetLogger(typeof(LabelPrinterManagerStartup));

        public static IApplicationBuilder UseLabelPrinterManager(this IApplicationBuilder app)
        {
            app.Use(async (HttpContext context, RequestDelegate next) =>
            {
                // The comparison ignores case, so "/labelprinters/WS" is also taken over.
                if (context.Request.Path.Equals(LABEL_PRINTER_WEBSOCKET_PATH, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (context.WebSockets.IsWebSocketRequest)
                    {
                        log.Debug(m => m("Received websocket label printer request from {0}", context.Connection.RemoteIpAddress));

                        // The using block disposes the socket only after HandleWebsocket finishes,
                        // so this request stays open for the whole printer session.
                        using (WebSocket webSocket = await context.WebSockets.AcceptWebSocketAsync("v1.weblink.zebra.com").ConfigureAwait(false))
                        {
                            // The manager comes from the root service provider, not the request
                            // scope, for each connection.
                            var labelPrinterManager = app.ApplicationServices.GetService<LabelPrinterManager>();
                            await labelPrinterManager.HandleWebsocket(webSocket).ConfigureAwait(false);
                        }
                    }
                    else
                    {
                        log.Warn(m => m("Received invalid websocket label printer request from {0}. Not a websocket connection.", context.Connection.RemoteIpAddress));
                        // Setting 400 without calling next ends the request here.
                        context.Response.StatusCode = 400;
                    }
                }
                else
                {
                    await next.Invoke(context).ConfigureAwait(false);
                }
            });

            // Returns the same builder so further registrations can be chained.
            return app;
        }
    }
} 
