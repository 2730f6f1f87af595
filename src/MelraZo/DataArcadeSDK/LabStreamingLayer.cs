using System.Collections.Generic;
using UnityEngine;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// The global LSL wrapper and manager.
    /// </summary>
    public class LabStreamingLayer : Internal.Singleton<LabStreamingLayer>
    {
        /// <summary>
        /// The PlayerPrefs key for retrieving and updating high frequency updates.
        /// </summary>
        private const string PP_HighFrequencyUpdates = "LSL_HighFrequencyUpdates";

        /// <summary>
        /// Supported LSL channels format.
        /// </summary>
        public enum ChannelFormat : byte
        {
            /// <summary>
            /// Each value is cast numerically to liblsl's channel_format_t in CreateOutlet, so the
            /// numbers here must stay identical to that enum's.
            /// </summary>
            Undefined = 0,
            Float32 = 1,
            Double64 = 2,
            String = 3,
            Int32 = 4,
            Int16 = 5,
            Int8 = 6,
            Int64 = 7,
        }

        /// <summary>
        /// UI streams panel.
        /// </summary>
        [SerializeField] private UIStreamsPanel m_streamsPanel;

        /// <summary>
        /// LSL resolver.
        /// </summary>
        private Internal.LSL.liblsl.ContinuousResolver m_resolver;

        /// <summary>
        /// Whether this object is active (ie: the SDK should run) or not.
        /// </summary>
        private bool m_active;

        /// <summary>
        /// List of created outlets.
        /// </summary>
        private List<LSLOutlet> m_outlets = new List<LSLOutlet>();

        /// <summary>
        /// List of created inlets.
        /// </summary>
        private List<LSLInlet> m_inlets = new List<LSLInlet>();

        /// <summary>
        /// Gets whether this object is active (ie: the SDK should run) or not.
        /// </summary>
        public bool Active { get { return m_active; } }

        /// <summary>
        /// Gets the UI streams panel.
        /// </summary>
        public UIStreamsPanel StreamsPanel { get { return m_streamsPanel; } }

        /// <summary>
        /// Gets the inlets.
        /// </summary>
        public IList<LSLInlet> Inlets { get { return m_inlets; } }

        /// <summary>
        /// Gets or sets whether the LSL uses high frequency updates.
        /// The value is saved into PlayerPrefs to persist between sessions.
        /// </summary>
        public bool HighFrequencyUpdates
        {
            // PlayerPrefs has no bool, so the flag is stored as an int. Only exactly 1 reads as
            // true, and a missing key falls back to 0 (false).
            get { return PlayerPrefs.GetInt(PP_HighFrequencyUpdates, 0) == 1; }
            // The value is written straight to PlayerPrefs, and no explicit Save call is made
            // here.
            set { PlayerPrefs.SetInt(PP_HighFrequencyUpdates, value ? 1 : 0); }
        }

        /// <summary>
        /// Gets the log prefix.
        /// </summary>
        protected override string LogPrefix { get { return "[LSL] "; } }

        /// <summary>
        /// Initialize the script.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            // This is evaluated once in Awake. Enabling or disabling the component later does not
            // change it, so every guarded method keeps the Awake-time decision.
            m_active = enabled && gameObject.activeInHierarchy;
            if (m_active)
            {
                // Ensure library is functional.
                int versionInfo = Internal.LSL.liblsl.library_version();
                // The version is packed as major * 100 + minor. For example, 114 logs "Version
                // 1.14" and 105 logs "Version 1.5".
                LogF("Version {0}.{1}", versionInfo / 100, versionInfo % 100);

                // Always show the panel when the SDK is launched.
                if (m_streamsPanel != null)
                    m_streamsPanel.gameObject.SetActive(true);

                // Start a session.
                BeginSession();
            }
        }

        /// <summary>
        /// Update the script.
        /// </summary>
        private void Update()
        {
            // Update inlets.
            foreach (var inlet in m_inlets)
                inlet.Update();
        }

        /// <summary>
        /// Hide the panels (in case the foreground is taking the whole screen).
        /// </summary>
        public void HideUI()
        {
            if (!m_active)
                return;

            if (m_streamsPanel != null)
                m_streamsPanel.Hide();
        }
        
        /// <summary>
        /// Begin a session (automatic).
        /// </summary>
        public void BeginSession()
        {
            // When inactive, no resolver is created, and GetStreamList then has nothing to read.
            if (!m_active)
                return;

            // Look for streams.
            m_resolver = new Internal.LSL.liblsl.ContinuousResolver();
        }

        /// <summary>
        /// End the current session (automatic).
        /// </summary>
        public void EndSession()
        {
            if (!m_active)
                return;

            // Destroy the resolver.
            if (m_streamsPanel != null)
                m_streamsPanel.ResetSessionData();
            // Panel data is reset before the resolver is dropped. Streams cannot be listed again
            // until BeginSession creates a new resolver.
            m_resolver = null;

            // Close the inlets, then clear both list.
            foreach (var inlet in m_inlets)
                inlet.Close();
            m_outlets.Clear();
            // Once cleared, Update stops driving any inlet and the panel lists no attached
            // entries.
            m_inlets.Clear();
        }

        /// <summary>
        /// Find an inlet by its stream info.
        /// </summary>
        /// <param name="streamInfo">The stream info to match with.</param>
        /// <returns>The matched inlet or null if none found.</returns>
        public LSLInlet FindInletByStreamInfo(Internal.LSL.liblsl.StreamInfo streamInfo)
        {
            // Matching is by source_id only. If two inlets share a source_id, the first one in the
            // list wins. Returns null when nothing matches.
            return m_inlets.Find(inlet => inlet.StreamInfo.source_id() == streamInfo.source_id());
        }

        /// <summary>
        /// Create a new outlet.
        /// </summary>
        /// <param name="uniqueID">The stream's unique identifier.</param>
        /// <param name="name">The stream's name.</param>
        /// <param name="channelType">The channel type(s).</param>
        /// <param name="channelCount">The amount of channels.</param>
        /// <param name="channelFormat">The format of the channel(s).</param>
        /// <param name="samplingRate">The sampling rate.</param>
        /// <returns>The new outlet.</returns>
        public ILSLOutlet CreateOutlet(string uniqueID, string name, string channelType, int channelCount,
            ChannelFormat channelFormat, double samplingRate = 0.0)
        {
            // Don't do anything if the SDK is not active.
            if (!m_active)
                return new LSLNullOutlet();

            // Create the stream info.
            var format = (Internal.LSL.liblsl.channel_format_t)channelFormat;
            // uniqueID becomes the LSL source_id, which FindInletByStreamInfo compares. A
            // samplingRate of 0.0 is LSL's irregular rate.
            var streamInfo = new Internal.LSL.liblsl.StreamInfo(name, channelType, channelCount, samplingRate, format, uniqueID);

            // Create the outlet and store it.
            var outlet = new LSLOutlet(streamInfo);
            // The manager keeps a reference to the outlet until EndSession clears the list.
            m_outlets.Add(outlet);

            // When inactive, an LSLNullOutlet is returned instead, so callers can Write
            // unconditionally without null checks.
            return outlet;
        }

        /// <summary>
        /// Create an inlet (and make it operational immediately).
        /// </summary>
        /// <param name="streamInfo">The info of the stream that will be followed by the inlet.</param>
        public void CreateInlet(Internal.LSL.liblsl.StreamInfo streamInfo)
        {
            // Don't do anything if the SDK is not active.
            if (!m_active)
                return;

            // Create the data-arcade's wrapped inlet.
            var inlet = new LSLInlet(streamInfo);
            // There is no duplicate check. Creating twice for one source_id adds two inlets, and
            // DestroyInlet removes only the first match.
            m_inlets.Add(inlet);
        }

        /// <summary>
        /// Destory a stream info's
        /// </summary>
        /// <param name="streamInfo">The StreamInfo for which the matching inlet should be destroyed.</param>
        public void DestroyInlet(Internal.LSL.liblsl.StreamInfo streamInfo)
        {
            // There is no m_active guard here. An unknown stream is a no-op.
            var inlet = FindInletByStreamInfo(streamInfo);
            if (inlet == null)
                return;
            inlet.Close();
            m_inlets.Remove(inlet);
        }

        /// <summary>
        /// Get the list of sources
        /// </summary>
        /// <returns>The stream list</returns>
        public Internal.LSL.liblsl.StreamInfo[] GetStreamList()
        {
            // Requires BeginSession to have run on an active instance. Otherwise m_resolver is
            // null.
            return m_resolver.results();
        }
    }
}
