/*
 * Tests the media server API client against a local HttpListener. The listener answers each
 * "METHOD path" request through a handler and records the request and its body. The status test
 * expects OK on a 200 with a version body, Unauthorized on a 401, and Offline when nothing listens
 * on the port. The registration test expects a path-add request carrying the feed's RTSP endpoint
 * only when the path list lacks the feed, and no second add once the list includes it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Video.Models;
using Xunit;

namespace Backend.Tests.Modules;

public class VideoModuleTests
{
    private static int FreePort()
    {
        // Binding port 0 lets the operating system pick a free loopback port. The listener is
        // stopped at once so the caller can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// A MediaMTX control API on the loopback: answers each request with the status and body the
    /// handler gives for its method and path, and records the requests.
    /// </summary>
    private sealed class MediaMtx : IDisposable
    {
        private readonly HttpListener listener = new();

        public MediaMtx(Func<string, (int Status, string Body)> handler)
        {
            Port = FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            _ = Task.Run(async () =>
            {
                // The loop ends when Dispose closes the listener, because GetContextAsync then
                // throws and the loop returns.
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }

                    using var reader = new StreamReader(context.Request.InputStream);
                    // The key is the method and the path without the query, which is the string
                    // each handler matches on.
                    var request = $"{context.Request.HttpMethod} {context.Request.Url!.AbsolutePath}";
                    Requests.Add((request, await reader.ReadToEndAsync()));
                    var (status, body) = handler(request);
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
            });
        }

        public int Port { get; }
        public List<(string Request, string Body)> Requests { get; } = new();

        public void Dispose() => listener.Close();
    }

    private static MediaServer Server(int port) => new() { Name = "Yard", Host = "127.0.0.1", Port = port, MediaServerType = MediaServerType.MediaMTX };

    [Fact]
    public async Task The_media_server_status_is_read_from_its_control_api()
    {
        using (var online = new MediaMtx(_ => (200, "{\"version\":\"v1.9.0\",\"started\":\"2025-01-01T00:00:00Z\"}")))
        using (var api = MediaServerApiFactory.Create(Server(online.Port)))
            Assert.Equal(MediaServerStatus.OK, await api.GetStatusAsync(CancellationToken.None));

        using (var locked = new MediaMtx(_ => (401, "")))
        using (var api = MediaServerApiFactory.Create(Server(locked.Port)))
            Assert.Equal(MediaServerStatus.Unauthorized, await api.GetStatusAsync(CancellationToken.None));

        // Nothing is bound to the freshly chosen port, which gives the Offline case.
        using (var api = MediaServerApiFactory.Create(Server(FreePort())))
            Assert.Equal(MediaServerStatus.Offline, await api.GetStatusAsync(CancellationToken.None));
    }

    [Fact]
    public async Task A_live_feed_is_registered_as_a_path_only_when_the_server_lacks_it()
    {
        var feed = new LiveFeed { Name = "Gate", RtspEndpoint = "rtsp://camera.local/stream" };
        // The handler captures this flag, so setting it later changes the path list the same
        // server reports.
        var registered = false;
        using var server = new MediaMtx(request => request switch
        {
            "GET /v3/paths/list" => (200, registered ? $"{{\"items\":[{{\"name\":\"{feed.PathName}\"}}]}}" : "{\"items\":[]}"),
            _ when request == $"POST /v3/config/paths/add/{feed.PathName}" => (200, ""),
            _ => (404, ""),
        });
        using var api = MediaServerApiFactory.Create(Server(server.Port));

        Assert.True(await api.RegisterLiveFeed(feed, CancellationToken.None));
        var add = server.Requests.Single(m => m.Request.StartsWith("POST"));
        Assert.Contains("rtsp://camera.local/stream", add.Body);

        // Now the list contains the feed, so registration must return false, and the POST count
        // must stay at one.
        registered = true;
        Assert.False(await api.RegisterLiveFeed(feed, CancellationToken.None));
        Assert.Single(server.Requests, m => m.Request.StartsWith("POST"));
    }
}
