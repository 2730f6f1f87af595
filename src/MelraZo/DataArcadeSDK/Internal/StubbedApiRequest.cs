using System.Collections.Generic;
using UnityEngine;

namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// A request of the stubbed server mode, answered at once with no network: the login answers
    /// DataArcade's login stub, game and team data are kept in memory, and anything else answers
    /// an empty object.
    /// </summary>
    internal class StubbedApiRequest : ApiRequest
    {
        /// <summary>
        /// What was last posted to each data endpoint.
        /// </summary>
        private static readonly Dictionary<string, string> s_data = new Dictionary<string, string>();

        public override void Process()
        {
            var dataArcade = DataArcade.Instance;
            string answer = "{}";

            if (Endpoint == DataArcade.API_Session && Method == HTTPMethods.Post)
                answer = dataArcade.LoginStub;
            else if (Endpoint == DataArcade.API_GameData || Endpoint == DataArcade.API_GameTeamData)
            {
                switch (Method)
                {
                    case HTTPMethods.Post:
                        s_data[Endpoint] = Data;
                        break;
                    case HTTPMethods.Get:
                        string data;
                        s_data.TryGetValue(Endpoint, out data);
                        answer = JsonUtility.ToJson(new GetDataResponse { data = data });
                        break;
                    case HTTPMethods.Delete:
                        s_data.Remove(Endpoint);
                        break;
                }
            }

            // A fire-and-forget request is not the active request, so its answer is not handed on
            if (!FireAndForget)
                dataArcade.HandleValidResponse(JsonUtility.FromJson<ResponseData>(answer), answer);
        }
    }
}
