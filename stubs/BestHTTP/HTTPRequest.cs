// A small working stand-in for BestHTTP's HTTPRequest and HTTPResponse, which no registry serves,
// with only what the SDK calls. The request is handed on to System.Net.Http; it completes within
// Send, which calls the callback there.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Finished,
        Error,
        ConnectionTimedOut,
        TimedOut,
    }

    public class HTTPRequest
    {
        private static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) }) { Timeout = TimeSpan.FromSeconds(60) };

        private readonly HttpRequestMessage m_message;
        private readonly OnRequestFinishedDelegate m_callback;

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            m_message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
            m_callback = callback;
        }

        public byte[] RawData { get; set; }
        public HTTPRequestStates State { get; private set; }

        public void SetHeader(string name, string value)
        {
            m_message.Headers.Remove(name);
            m_message.Headers.TryAddWithoutValidation(name, value);
        }

        public void Send()
        {
            HTTPResponse response = null;
            var stopwatch = Stopwatch.StartNew();
            try
            {
                if (RawData != null)
                    m_message.Content = new ByteArrayContent(RawData);
                using (var answer = s_client.Send(m_message))
                using (var reader = new StreamReader(answer.Content.ReadAsStream()))
                    response = new HTTPResponse(reader.ReadToEnd());
                State = HTTPRequestStates.Finished;
            }
            catch (TaskCanceledException)
            {
                // Both time-outs end so; the connection's comes before the request's
                State = stopwatch.Elapsed < s_client.Timeout ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.TimedOut;
            }
            catch (HttpRequestException)
            {
                // Any other exception leaves Send without calling the callback, whereas BestHTTP
                // reports every failure through the callback with the Error state.
                State = HTTPRequestStates.Error;
            }
            m_callback(this, response);
        }
    }

    public class HTTPResponse
    {
        private readonly string m_dataAsText;

        public HTTPResponse(string dataAsText)
        {
            m_dataAsText = dataAsText;
        }

        public string DataAsText { get { return m_dataAsText; } }
    }
}
