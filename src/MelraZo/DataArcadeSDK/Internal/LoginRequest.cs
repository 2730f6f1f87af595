/*
 * The login body: the credentials and a universal_id, named as their JSON keys.
 */
namespace MelraZo.DataArcadeSDK.Internal
{
    [System.Serializable]
    internal class LoginRequest
    {
        public string username;
        public string password;
        public string universal_id;
    }
}
