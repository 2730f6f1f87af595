using UnityEngine;
using UnityEngine.UI;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The panel of the logged-in user, with the logout button.
    /// </summary>
    public class UILogoutPanel : Internal.UIBase
    {
        /// <summary>
        /// The user's name, with the team.
        /// </summary>
        [SerializeField] private Text m_username;

        /// <summary>
        /// Initialize the script: the panel starts hidden.
        /// </summary>
        private void Awake()
        {
            Hide();
        }

        /// <summary>
        /// Show the username, with the team name when there is one.
        /// </summary>
        public void SetUsername(string username, string teamName)
        {
            m_username.text = string.IsNullOrEmpty(teamName) ? username : string.Format("{0} ({1})", username, teamName);
        }

        /// <summary>
        /// Show the panel.
        /// </summary>
        public void Show()
        {
            InternalShow();
        }

        /// <summary>
        /// Hide the panel.
        /// </summary>
        public void Hide()
        {
            InternalHide();
        }

        /// <summary>
        /// Called when the user presses the logout button.
        /// </summary>
        public void OnLogoutButtonClick()
        {
            DataArcade.Instance.Logout();
        }

        public override void ResetSessionData()
        {
            m_username.text = string.Empty;
        }
    }
}
