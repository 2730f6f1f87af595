/*
 * Declares the contract for a SignalR authentication step.
 */
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    /// <summary>
    /// A provider reports its outcome through the success and failure events, and it may adjust
    /// each outgoing request according to that request's type.
    /// </summary>
    public interface IAuthenticationProvider
    {
        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;
        event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        bool IsPreAuthRequired { get; }
        void StartAuthentication();
        void PrepareRequest(HTTPRequest request, RequestTypes type);
    }
}
