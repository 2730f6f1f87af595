using UnityEngine;
using UnityEngine.UI;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// A UI entry in the stream list.
    /// </summary>
    public class UIStreamItem : Internal.UIBase
    {
        /// <summary>
        /// The stream info.
        /// </summary>
        public Internal.LSL.liblsl.StreamInfo StreamInfo { get; set; }

        /// <summary>
        /// Whether the stream represented by this object is monitored or not.
        /// </summary>
        private bool m_attached;

        /// <summary>
        /// The stream info.
        /// </summary>
        private Internal.LSL.liblsl.StreamInfo m_streamInfo;

        /// <summary>
        /// The texts.
        /// </summary>
        [SerializeField] private Text m_text;

        /// <summary>
        /// The button itself.
        /// </summary>
        [SerializeField] private Button m_button;

        /// <summary>
        /// The image of the button.
        /// </summary>
        [SerializeField] private Image m_buttonForeground;

        /// <summary>
        /// The texts for the button.
        /// </summary>
        [SerializeField] private Text m_buttonText;

        /// <summary>
        /// Gets the log prefix.
        /// </summary>
        protected override string LogPrefix { get { return "[LSLUI Streams] "; } }

        /// <summary>
        /// Initialize the script.
        /// </summary>
        public void Awake()
        {
            // This only logs. Init and UpdateDisplay still dereference m_text and m_buttonText, so
            // a missing link fails there later. m_buttonForeground is optional.
            if (m_text == null || m_button == null || m_buttonText == null)
                LogError("The text, button and button text must be linked.");
        }

        /// <summary>
        /// Initialize the entry with its texts and default state.
        /// </summary>
        /// <param name="streamInfo">The stream info represented by this entry.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="attached">Whether the inlet must be created and monitored on init.</param>
        public void Init(Internal.LSL.liblsl.StreamInfo streamInfo, string text, bool attached)
        {
            // Text.
            m_text.text = text;
            
            // Store the stream info.
            m_streamInfo = streamInfo;

            // Store initial attachment state.
            m_attached = attached;

            // Update button background & text immediately.
            UpdateDisplay();
        }

        /// <summary>
        /// Show this item.
        /// </summary>
        public void Show()
        {
            InternalShow();
        }

        /// <summary>
        /// Hide this item.
        /// </summary>
        public void Hide()
        {
            InternalHide();
        }

        /// <summary>
        /// Called when the button of this item is pressed.
        /// </summary>
        public void OnButtonClick()
        {
            // Attach or detach an inlet.
            if (m_attached)
                LabStreamingLayer.Instance.DestroyInlet(m_streamInfo);
            else
                LabStreamingLayer.Instance.CreateInlet(m_streamInfo);

            // Update status & display.
            m_attached = !m_attached;
            // The flag flips without consulting the manager's inlet list, so it tracks button
            // presses rather than whether an inlet actually exists. It flips after the attach or
            // detach call.
            UpdateDisplay();
        }

        /// <summary>
        /// Update the display of the button's background and text based on the current <see cref="m_attached"/>.
        /// </summary>
        private void UpdateDisplay()
        {
            // The foreground image is optional. Red marks an attached stream.
            if (m_buttonForeground != null)
                m_buttonForeground.color = m_attached ? Color.red : Color.white;
            // The label names the action the next click performs: an attached stream shows DETACH.
            m_buttonText.text = m_attached ? "DETACH" : "ATTACH";
        }
    }
}
