/*
 * The login answer, named as its JSON keys: session key, identity, inactivity limit, logging
 * switch and team.
 */
namespace MelraZo.DataArcadeSDK.Internal
{
    [System.Serializable]
    internal class LoginResponse
    {
        public string api_key;
        public string universal_id;
        public string username;
        /// <summary>
        /// In minutes; 0 is no limit.
        /// </summary>
        public double inactivity_limit;
        public bool disable_logging;
        public Team team;
    }
}
