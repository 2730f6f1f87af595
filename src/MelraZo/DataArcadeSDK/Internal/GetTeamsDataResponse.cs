/*
 * The answer that lists teams, read from JSON into TeamData entries.
 */
using System.Collections.Generic;

namespace MelraZo.DataArcadeSDK.Internal
{
    [System.Serializable]
    internal class GetTeamsDataResponse
    {
        public List<TeamData> teams;
    }
}
