namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The team of a user.
    /// </summary>
    [System.Serializable]
    public class Team
    {
        public int id;
        public string name;
    }
}
