namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// A team with its game data.
    /// </summary>
    [System.Serializable]
    public class TeamData
    {
        public int id;
        public string name;
        public string data;
    }
}
