using System;

namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// A request to the Data Arcade API. DataArcade fills it in and calls Process, and the answer
    /// comes back through DataArcade's response handlers.
    /// </summary>
    internal abstract class ApiRequest
    {
        public string Endpoint;
        public HTTPMethods Method;
        public bool FireAndForget;
        public bool ResendOnFailure;
        public string Data;
        public Action<string> OnSuccess;
        public Action<string> OnFailure;
        public Action<string> OnSuccessClient;
        public Action<string> OnFailureClient;

        /// <summary>
        /// Send the request.
        /// </summary>
        public abstract void Process();
    }
}
