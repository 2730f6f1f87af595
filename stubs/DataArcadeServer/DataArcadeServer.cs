// A plain stand-in for the Data Arcade server, which can't be had here: a console program that
// listens on loopback and answers the SDK's API from memory. Every answer is JSON with error_code
// (the numbers of DataArcade.ErrorCodes) and error.
// Usage: DataArcadeServer PORT [name:password[:team] ...] [--inactivity-limit MINUTES]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace MelraZo.DataArcadeSDK.Stubs
{
    public class DataArcadeServer
    {
        private class Account
        {
            public string Password;
            public string UniversalId;
            public Dictionary<string, object> Team;
        }

        private class LoginBody
        {
            public string username;
            public string password;
        }

        private static readonly Dictionary<int, string> Errors = new Dictionary<int, string>
        {
            { 2, "API key missing" },
            { 3, "Missing required parameter" },
            { 4, "Invalid username or password" },
            { 7, "Session not found" },
        };

        private readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, string> m_sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_gameData = new Dictionary<string, string>();
        private readonly Dictionary<int, string> m_teamData = new Dictionary<int, string>();
        private readonly double m_inactivityLimit;
        private HttpListener m_listener;

        /// <summary>
        /// The entries posted to game_log and lsl_data.
        /// </summary>
        public readonly List<string> GameLog = new List<string>();
        public readonly List<string> LslData = new List<string>();

        /// <summary>
        /// Accounts are name:password[:team]; teams are numbered from 1 in their order here.
        /// </summary>
        public DataArcadeServer(IEnumerable<string> accounts, double inactivityLimit)
        {
            var teams = new List<string>();
            foreach (var entry in accounts)
            {
                var parts = entry.Split(':');
                var account = new Account { Password = parts[1] };
                if (parts.Length > 2)
                {
                    if (!teams.Contains(parts[2]))
                        teams.Add(parts[2]);
                    account.Team = new Dictionary<string, object> { { "id", teams.IndexOf(parts[2]) + 1 }, { "name", parts[2] } };
                }
                m_accounts[parts[0]] = account;
            }
            m_inactivityLimit = inactivityLimit;
        }

        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            var accounts = new List<string>();
            double inactivityLimit = 0;
            for (int i = 1; i < args.Length; ++i)
            {
                if (args[i] == "--inactivity-limit")
                    inactivityLimit = double.Parse(args[++i], CultureInfo.InvariantCulture);
                else
                    accounts.Add(args[i]);
            }

            var server = new DataArcadeServer(accounts, inactivityLimit);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("Data Arcade server stand-in on http://127.0.0.1:{0}/", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listen on the port, or on a free one for 0.
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;

            var listener = m_listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(() => Listen(listener)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        private void Listen(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    //Stopped
                    return;
                }
                lock (this)
                    Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
                body = reader.ReadToEnd();
            string path = context.Request.Url.AbsolutePath;

            var answer = new Dictionary<string, object>();
            int errorCode = Handle(path.Substring(path.LastIndexOf('/') + 1), context.Request.HttpMethod, context.Request.Headers, body, answer);
            answer["error_code"] = errorCode;
            answer["error"] = (errorCode != 0) ? Errors[errorCode] : string.Empty;

            byte[] bytes = Encoding.UTF8.GetBytes(JsonMapper.ToJson(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int Handle(string endpoint, string method, NameValueCollection headers, string body, Dictionary<string, object> answer)
        {
            if (headers["game_id"] == null || headers["game_version"] == null || headers["platform_id"] == null)
                return 3;
            if (endpoint == "sessions" && method == "POST")
                return Login(JsonMapper.ToObject<LoginBody>(body), answer);

            string apiKey = headers["api_key"];
            string username;
            if (apiKey == null)
                return 2;
            if (!m_sessions.TryGetValue(apiKey, out username))
                return 7;
            var team = m_accounts[username].Team;
            int teamId = (team != null) ? (int)team["id"] : 0;

            switch (endpoint + " " + method)
            {
                case "sessions DELETE":
                    m_sessions.Remove(apiKey);
                    break;
                case "game_data POST":
                    m_gameData[username] = body;
                    break;
                case "game_data GET":
                    answer["data"] = m_gameData.ContainsKey(username) ? m_gameData[username] : null;
                    break;
                case "game_data DELETE":
                    m_gameData.Remove(username);
                    break;
                case "game_team_data POST":
                    m_teamData[teamId] = body;
                    break;
                case "game_team_data GET":
                    int requested = (int)JsonMapper.ToObject(body)["team_id"];
                    if (requested == -1)
                        requested = teamId;
                    answer["data"] = m_teamData.ContainsKey(requested) ? m_teamData[requested] : null;
                    break;
                case "game_team_data DELETE":
                    m_teamData.Remove(teamId);
                    break;
                case "game_log POST":
                    Keep(GameLog, endpoint, body);
                    break;
                case "lsl_data POST":
                    Keep(LslData, endpoint, body);
                    break;
            }
            //A PATCH of sessions (a touch) only needs the success: the client restarts its inactivity timer
            return 0;
        }

        private int Login(LoginBody login, Dictionary<string, object> answer)
        {
            Account account;
            if (!m_accounts.TryGetValue(login.username ?? string.Empty, out account) || account.Password != login.password)
                return 4;
            if (account.UniversalId == null)
                account.UniversalId = Guid.NewGuid().ToString("N");

            string apiKey = Guid.NewGuid().ToString("N");
            m_sessions[apiKey] = login.username;
            answer["api_key"] = apiKey;
            answer["universal_id"] = account.UniversalId;
            answer["username"] = login.username;
            answer["inactivity_limit"] = m_inactivityLimit;
            answer["disable_logging"] = 0;
            if (account.Team != null)
                answer["team"] = account.Team;
            return 0;
        }

        private void Keep(List<string> entries, string endpoint, string entry)
        {
            entries.Add(entry);
            Console.WriteLine("{0}: {1}", endpoint, entry);
        }
    }
}
