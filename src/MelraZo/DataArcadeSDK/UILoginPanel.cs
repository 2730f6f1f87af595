using UnityEngine;
using UnityEngine.UI;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The login form.
    /// </summary>
    public class UILoginPanel : Internal.UIBase
    {
        [SerializeField] private InputField m_username;
        [SerializeField] private InputField m_password;

        /// <summary>
        /// The message of a failed login.
        /// </summary>
        [SerializeField] private Text m_message;

        /// <summary>
        /// Initialize the script: the panel starts hidden.
        /// </summary>
        private void Awake()
        {
            Hide();
        }

        /// <summary>
        /// Show the form with the last username. With autologin allowed and both the last username
        /// and password kept, log in with them at once.
        /// </summary>
        public void Show(bool allowAutoLogin)
        {
            var dataArcade = DataArcade.Instance;
            m_username.text = dataArcade.LastUsername;
            m_password.text = string.Empty;
            m_message.text = string.Empty;
            InternalShow();

            if (allowAutoLogin && !string.IsNullOrEmpty(dataArcade.LastUsername) && !string.IsNullOrEmpty(dataArcade.LastPassword))
                Login(dataArcade.LastUsername, dataArcade.LastPassword);
        }

        /// <summary>
        /// Hide the panel.
        /// </summary>
        public void Hide()
        {
            InternalHide();
        }

        /// <summary>
        /// Called when the user presses the login button.
        /// </summary>
        public void OnLoginButtonClick()
        {
            Login(m_username.text, m_password.text);
        }

        private void Login(string username, string password)
        {
            m_message.text = string.Empty;
            DataArcade.Instance.Login(username, password, result => Hide(), message => m_message.text = message);
        }
    }
}
