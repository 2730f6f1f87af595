namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// A behaviour of which the scene holds one instance, reachable through <see cref="Instance"/>.
    /// </summary>
    public abstract class Singleton<T> : BaseBehaviour where T : Singleton<T>
    {
        private static T s_instance;

        /// <summary>
        /// Gets the instance, the last one that awoke.
        /// </summary>
        public static T Instance { get { return s_instance; } }

        /// <summary>
        /// Gets whether an instance has awoken.
        /// </summary>
        public static bool HasInstance { get { return s_instance != null; } }

        /// <summary>
        /// Make this object the instance.
        /// </summary>
        public virtual void Awake()
        {
            s_instance = (T)this;
        }
    }
}
