using MelraZo.DataArcadeSDK.Internal;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The logged-in user.
    /// </summary>
    public class User
    {
        private Team m_team;

        internal User(LoginResponse loginData)
        {
            m_team = loginData.team;
        }

        /// <summary>
        /// Gets the user's team, or null when the user has none.
        /// </summary>
        public Team Team { get { return m_team; } }
    }
}
