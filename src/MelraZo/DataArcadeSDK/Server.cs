namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// A Data Arcade server entry, as DataArcade lists them.
    /// </summary>
    [System.Serializable]
    public class Server
    {
        public string Name;
        public string Url;
        public int GameId;
        public string GameVersion;
    }
}
