/*
 * The body of a team data read, naming the team by team_id.
 */
namespace MelraZo.DataArcadeSDK.Internal
{
    [System.Serializable]
    internal class GetGameTeamDataRequest
    {
        public int team_id;
    }
}
