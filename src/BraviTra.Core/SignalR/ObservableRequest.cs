/*
 * Keeps a subscription's source URI and request body together with the server's reply.
 */
using Sylenix.CS.Universal.Models;

namespace BraviTra.Core.SignalR;

public class ObservableRequest<T> {
    public Uri? Uri { get; set; }
    public object? Content { get; set; }
    public ObservableResponse<T>? Response { get; set; }
}
