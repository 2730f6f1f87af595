/*
 * Declares the callback a SignalR transport raises with its old and new state.
 */
using BestHTTP.SignalR.JsonEncoders;
using BestHTTP.Logger;

namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
