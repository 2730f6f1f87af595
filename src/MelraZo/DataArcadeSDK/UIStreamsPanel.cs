using UnityEngine;
using UnityEngine.UI;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The stream panel to list available streams.
    /// </summary>
    public class UIStreamsPanel : Internal.UIBase
    {
        /// <summary>
        /// The refresh button.
        /// </summary>
        [SerializeField] private Button m_refreshButton;

        /// <summary>
        /// The game object that serves as a container for stream items.
        /// </summary>
        [SerializeField] private GameObject m_streamsList;

        /// <summary>
        /// The prefab for a stream item.
        /// </summary>
        [SerializeField] private GameObject m_streamItemPrefab;

        /// <summary>
        /// Gets the log prefix.
        /// </summary>
        protected override string LogPrefix { get { return "[LSLUI Streams] "; } }

        /// <summary>
        /// Initialize the script.
        /// </summary>
        public void Awake()
        {
            // Only the links are checked here. A missing m_streamItemPrefab is not reported until
            // AddStreamItem instantiates it.
            if (m_refreshButton == null || m_streamsList == null)
                LogError("The refresh button and the streams list must be linked.");
        }

        /// <summary>
        /// Populate the list with available streams and already attached inlets.
        /// </summary>
        private void PopulateList()
        {
            // Requires an active session, because GetStreamList reads the resolver created by
            // BeginSession. Unity's Destroy is deferred to the end of the frame, so the old
            // children still exist during this call.
            var lsl = LabStreamingLayer.Instance;

            // Destroy all entries in the list.
            for (int i = m_streamsList.transform.childCount - 1; i >= 0; --i)
                Destroy(m_streamsList.transform.GetChild(i).gameObject);

            // First create an entry for all inlets so their status can be monitored (and they are placed at the top).
            foreach (var inlet in lsl.Inlets)
                AddStreamItem(inlet.StreamInfo, true);

            // Then create entries for the remaining streams.
            foreach (var stream in lsl.GetStreamList())
            {
                // `FindInlet` is `null` when no matching inlet is found, thus indicating that the stream is not
                // currently being monitored but it is available.
                if (lsl.FindInletByStreamInfo(stream) == null)
                    AddStreamItem(stream, false);
            }
        }

        /// <summary>
        /// Add a new stream item with specified attachment state to the stream list.
        /// </summary>
        /// <param name="streamInfo">The stream the info matches.</param>
        /// <param name="attached">Whether the stream should be represented as being attached or not.</param>
        private void AddStreamItem(Internal.LSL.liblsl.StreamInfo streamInfo, bool attached)
        {
            // The prefab root must carry a UIStreamItem, or GetComponent returns null and Init
            // throws.
            var item = Instantiate(m_streamItemPrefab).GetComponent<UIStreamItem>();
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the list.
            item.transform.SetParent(m_streamsList.transform, false);
            // Entries built from existing inlets are passed attached = true, so their button
            // starts as DETACH.
            item.Init(streamInfo, string.Format("{0} [{1}, {2}]", streamInfo.name(), streamInfo.type(), streamInfo.source_id()), attached);
            // The item is activated explicitly, so it shows even if the prefab asset is stored
            // inactive.
            item.gameObject.SetActive(true);
        }

        /// <summary>
        /// Show the panel.
        /// </summary>
        public void Show()
        {
            // transform.Find needs a direct child named "Toggle" that has a Toggle component.
            // Setting isOn may raise onValueChanged, which writes the same stored value back.
            InternalShow();

            // Reset the toggle for high frequency values.
            transform.Find("Toggle").GetComponent<Toggle>().isOn = LabStreamingLayer.Instance.HighFrequencyUpdates;

            // Populate display list.
            PopulateList();
        }
        
        /// <summary>
        /// Hide the panel.
        /// </summary>
        public void Hide()
        {
            InternalHide();
        }

        /// <summary>
        /// Called when the user presses the refresh button.
        /// </summary>
        public void OnRefreshButtonClick()
        {
            // The list is rebuilt from scratch. Attached state comes from the manager's Inlets,
            // not from the old items.
            PopulateList();
        }
        
        /// <summary>
        /// Called when the user toggles the high-frequency updates checkbox.
        /// </summary>
        /// <param name="value">The toggle state.</param>
        public void OnHighFrequencyUpdatesToggle(bool value)
        {
            // The value persists across sessions through the PlayerPrefs-backed property.
            LabStreamingLayer.Instance.HighFrequencyUpdates = value;
        }
    }
}
