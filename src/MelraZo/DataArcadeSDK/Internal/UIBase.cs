namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// The base of the SDK's panels and their items: shown and hidden through their game object.
    /// </summary>
    public abstract class UIBase : BaseBehaviour
    {
        /// <summary>
        /// Whether the panel is shown.
        /// </summary>
        public bool IsVisible()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Forget what the panel holds of the session that ended.
        /// </summary>
        public virtual void ResetSessionData()
        {
        }

        protected void InternalShow()
        {
            gameObject.SetActive(true);
        }

        protected void InternalHide()
        {
            gameObject.SetActive(false);
        }
    }
}
