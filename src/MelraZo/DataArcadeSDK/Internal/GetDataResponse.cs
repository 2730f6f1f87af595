/*
 * The shape of an answer that returns stored text in data.
 */
namespace MelraZo.DataArcadeSDK.Internal
{
    [System.Serializable]
    internal class GetDataResponse
    {
        public string data;
    }
}
