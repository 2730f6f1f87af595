/*
 * Sends one API request to the selected server and routes its outcome back into DataArcade.
 * Process builds the URL from the server's Url and Endpoint, adds the game and platform headers
 * and, once logged in, the session header, and sends Data as UTF-8. OnRequestFinished parses the
 * answer. It then either logs the failure of a fire-and-forget request or passes the result to
 * DataArcade's response or error handling.
 */
using System;
using System.Text;
using BestHTTP;
using UnityEngine;

namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// A request sent to the active Data Arcade server through BestHTTP.
    /// </summary>
    internal class ServerApiRequest : ApiRequest
    {
        public override void Process()
        {
            var dataArcade = DataArcade.Instance;
            var server = dataArcade.Server;

            // Url and Endpoint are joined as plain strings, with no separator added between them.
            var request = new HTTPRequest(new Uri(server.Url + Endpoint), (BestHTTP.HTTPMethods)Method, OnRequestFinished);
            request.SetHeader("game_id", server.GameId.ToString());
            request.SetHeader("game_version", server.GameVersion);
            request.SetHeader("platform_id", dataArcade.PlatformId.ToString());
            // Before login there is no key, so the login request itself is sent without this
            // header.
            if (dataArcade.LoggedIn)
                request.SetHeader("api_key", dataArcade.ApiKey);
            // Null or empty Data sends no body.
            if (!string.IsNullOrEmpty(Data))
                request.RawData = Encoding.UTF8.GetBytes(Data);
            request.Send();
        }

        private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
        {
            var dataArcade = DataArcade.Instance;
            // Only a finished request's text is parsed. For any other state responseData stays
            // null, and response may be null as well.
            ResponseData responseData = (request.State == HTTPRequestStates.Finished) ? JsonUtility.FromJson<ResponseData>(response.DataAsText) : null;

            //A fire-and-forget request is not the active request: only its failure is logged
            if (FireAndForget)
            {
                // An answer whose error_code is not None counts as a failure, like a transport
                // failure. The log shows the server's error text, or the request state when there
                // was no answer.
                if (responseData == null || responseData.error_code != DataArcade.ErrorCodes.None)
                    dataArcade.LogErrorF("{0} failure: {1}", Endpoint, (responseData != null) ? responseData.error : request.State.ToString());
                return;
            }

            switch (request.State)
            {
                case HTTPRequestStates.Finished:
                    // Any answer restarts the inactivity timer before it is handled, even one that
                    // carries an error code.
                    dataArcade.ResetInteractionTimer();
                    dataArcade.HandleValidResponse(responseData, response.DataAsText);
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    dataArcade.HandleRecoverableError(DataArcade.ErrorCodes.ConnectionTimedOut);
                    break;
                case HTTPRequestStates.TimedOut:
                    dataArcade.HandleRecoverableError(DataArcade.ErrorCodes.RequestTimedOut);
                    break;
                // Connection and request time-outs have their own codes; every other unfinished
                // state counts as a connectivity error.
                default:
                    dataArcade.HandleRecoverableError(DataArcade.ErrorCodes.ConnectivityError);
                    break;
            }
        }
    }
}
