// Bare declarations of the BestHTTP types that the delegates and interfaces under src/BestHTTP
// name. No registry serves BestHTTP and nothing calls a member of these, so they stand in as
// empty types; HTTPRequest.cs beside this file holds the working HTTPRequest and HTTPResponse.
namespace BestHTTP
{
    public abstract class ConnectionBase { }
}

namespace BestHTTP.SocketIO
{
    public sealed class Socket { }
    public sealed class Packet { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public sealed class Message { }
}

namespace BestHTTP.SignalR
{
    public sealed class Connection { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }
    public sealed class MethodCallMessage { }
    public sealed class ProgressMessage { }
    public sealed class ResultMessage { }
    public sealed class FailureMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public enum TransportStates { }
    public abstract class TransportBase { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket { }
    public sealed class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
    public sealed class WebSocketFrame { }
    public sealed class WebSocketFrameReader { }
}
