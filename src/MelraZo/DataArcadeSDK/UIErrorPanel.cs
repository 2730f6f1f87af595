using UnityEngine;
using UnityEngine.UI;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The panel that shows Data Arcade's errors.
    /// </summary>
    public class UIErrorPanel : Internal.UIBase
    {
        /// <summary>
        /// Fatal errors offer only Abort; RetryAbort offers Retry too.
        /// </summary>
        public enum Style
        {
            Fatal,
            RetryAbort,
        }

        /// <summary>
        /// The message.
        /// </summary>
        [SerializeField] private Text m_message;

        /// <summary>
        /// The retry button, shown only for <see cref="Style.RetryAbort"/>.
        /// </summary>
        [SerializeField] private Button m_retryButton;

        /// <summary>
        /// Initialize the script: the panel starts hidden.
        /// </summary>
        private void Awake()
        {
            Hide();
        }

        /// <summary>
        /// Show the panel with a message.
        /// </summary>
        public void Show(Style style, string message)
        {
            m_message.text = message;
            m_retryButton.gameObject.SetActive(style == Style.RetryAbort);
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
        /// Called when the user presses the retry button: the failed request is sent again.
        /// </summary>
        public void OnRetryButtonClick()
        {
            Hide();
            DataArcade.Instance.RetryFailedRequest();
        }

        /// <summary>
        /// Called when the user presses the abort button: the session ends.
        /// </summary>
        public void OnAbortButtonClick()
        {
            Hide();
            DataArcade.Instance.AbortSession();
        }
    }
}
