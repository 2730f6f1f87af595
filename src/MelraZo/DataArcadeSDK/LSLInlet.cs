using System;
using System.Runtime.InteropServices;
using UnityEngine;

using MelraZo.DataArcadeSDK.Internal;
using MelraZo.DataArcadeSDK.Internal.LSL;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// Pulls data from an LSL stream.  Devices that are created with <c>LSLDevice.CreateInlet()</c>
    /// are attached to an instance of this class.
    /// </summary>
    public class LSLInlet
    {
        /// <summary>
        /// Upper bound on samples per pull; every sample buffer and the timestamp array are sized
        /// with this many rows.
        /// </summary>
        private const int ChunkSize = 64;

        private liblsl.StreamInfo       m_info;
        private liblsl.StreamInlet      m_inlet;
        private string                  m_inletDescription;

        private float[,]                m_bufferFloat;
        private double[,]               m_bufferDouble;
        private string[,]               m_bufferString;
        private int[,]                  m_bufferInt32;
        private short[,]                m_bufferInt16;
        private char[,]                 m_bufferInt8;
        private double[]                m_timestamps;
        
        private bool                    m_hasTimestampOffset;
        private double                  m_timestampOffset;

        /// <summary>
        /// Constructor.  If you are in a scene and derive from a <c>DeviceAgent</c> you can use
        /// the <c>LSLDevice.CreateInlet()</c> function with one of the available stream infos
        /// to get an inlet.
        /// </summary>
        /// <param name="streamInfo">Stream information for an stream.</param>
        public LSLInlet(liblsl.StreamInfo streamInfo)
        {
            m_info = streamInfo;
            m_inlet = new liblsl.StreamInlet(streamInfo);
            m_inletDescription = string.Format("{0},{1},{2}", streamInfo.name(), streamInfo.type(), streamInfo.source_id());

            // Only the buffer matching the stream's channel format is allocated; the others stay
            // null, and Update selects by the same format, so these two switches must list the
            // same cases.
            switch (m_info.channel_format())
            {
                case liblsl.channel_format_t.cf_float32:    m_bufferFloat   = new float[ChunkSize, m_info.channel_count()]; break;
                case liblsl.channel_format_t.cf_double64:   m_bufferDouble  = new double[ChunkSize, m_info.channel_count()]; break;
                case liblsl.channel_format_t.cf_string:     m_bufferString  = new string[ChunkSize, m_info.channel_count()]; break;
                case liblsl.channel_format_t.cf_int32:      m_bufferInt32   = new int[ChunkSize, m_info.channel_count()]; break;
                case liblsl.channel_format_t.cf_int16:      m_bufferInt16   = new short[ChunkSize, m_info.channel_count()]; break;
                // cf_int8 samples are kept in char, a 2-byte type, so each value takes two bytes
                // in this buffer.
                case liblsl.channel_format_t.cf_int8:       m_bufferInt8    = new char[ChunkSize, m_info.channel_count()]; break;
            }

            m_timestamps            = new double[ChunkSize];
        }

        /// <summary>
        /// Get the stream information object for this inlet.
        /// </summary>
        public liblsl.StreamInfo StreamInfo
        {
            get { return m_info; }
        }

        /// <summary>
        /// Close the stream.   Call this before attempting to create a new inlet to the same stream
        /// or your new inlet will not load and will report an error about a stream already being
        /// open.
        /// </summary>
        public void Close()
        {
            m_inlet.close_stream();
        }

        /// <summary>
        /// Call this function to pull data from the inlet.  It will bypass the buffer that is
        /// internally kept by the inlet and just directly pull in a new chunk.
        /// </summary>
        public void Update()
        {
            // Formats without a case here are ignored, so such a stream never submits data.
            switch (m_info.channel_format())
            {
                case liblsl.channel_format_t.cf_float32:        ProcessBuffer(m_inlet.pull_chunk(m_bufferFloat,     m_timestamps), m_bufferFloat); break;
                case liblsl.channel_format_t.cf_double64:       ProcessBuffer(m_inlet.pull_chunk(m_bufferDouble,    m_timestamps), m_bufferDouble); break;
                case liblsl.channel_format_t.cf_string:         ProcessBuffer(m_inlet.pull_chunk(m_bufferString,    m_timestamps), m_bufferString); break;
                case liblsl.channel_format_t.cf_int32:          ProcessBuffer(m_inlet.pull_chunk(m_bufferInt32,     m_timestamps), m_bufferInt32); break;
                case liblsl.channel_format_t.cf_int16:          ProcessBuffer(m_inlet.pull_chunk(m_bufferInt16,     m_timestamps), m_bufferInt16); break;
                case liblsl.channel_format_t.cf_int8:           ProcessBuffer(m_inlet.pull_chunk(m_bufferInt8,      m_timestamps), m_bufferInt8); break;
            }
        }

        /// <summary>
        /// numSamples is the count returned by pull_chunk, at most ChunkSize; only that many rows
        /// of buffer and m_timestamps hold data from this pull.
        /// </summary>
        private void ProcessBuffer<T>(int numSamples, T[,] buffer)
        {
            // An empty pull submits nothing and leaves the timestamp offset unset until real data
            // arrives.
            if (numSamples == 0)
                return;

            // build device log data instance
            var data = new DeviceLogData();

           // determine relevant basic settings
            int numChannels = m_info.channel_count();

            // return data as a copy (not a reference to the internal array!)
            var bufferCopy = new T[numSamples, numChannels];

            // for primitive data types we can use a fast byte copy
            if (typeof(T).IsPrimitive)
            {
                // Marshal.SizeOf(char) reports 1 under default marshaling, but a managed char
                // occupies 2 bytes, so BlockCopy would copy only half the samples without this
                // special case.
                int elementSize = typeof(T) == typeof(char) ? sizeof(char) : Marshal.SizeOf(typeof(T));
                // BlockCopy treats both 2D arrays as flat row-major bytes, so copying the first
                // numSamples rows works because each row holds exactly numChannels elements.
                // Example: 10 float samples of 8 channels copy 10*8*4 = 320 bytes.
                Buffer.BlockCopy(
                    buffer,                     0, 
                    bufferCopy, 0, 
                    numSamples * numChannels * elementSize);
            }
            else
            {
                // strings we need to copy them one by one
                for (int sample = 0; sample != numSamples; ++sample)
                {
                    for (int channel = 0; channel != numChannels; ++channel)
                    {
                        bufferCopy[sample, channel] = buffer[sample, channel];
                    }
                }
            }

            data["Samples"] = bufferCopy;

            // This relies on the timestamp array having been filled by the same pull as buffer.
            if (!m_hasTimestampOffset)
            {
                m_hasTimestampOffset = true;
                // The offset is fixed from the first sample of the first non-empty chunk and never
                // recomputed, so every later LSL timestamp maps to Unix time by the same shift.
                // Example: Unix now 1700000000.5 and LSL stamp 1200.5 give an offset of
                // 1699998800.0.
                m_timestampOffset = HiResDateTime.UnixTimestamp - m_timestamps[0];
            }

            var timestampsUnix = new double[numSamples];

            // add unix timestamps
            for (int sample = 0; sample != numSamples; ++sample)
            {
                timestampsUnix[sample] = m_timestampOffset +  m_timestamps[sample];
            }

            data["Timestamps"] = timestampsUnix;
            data["Device"] = m_inletDescription;
            data.Submit();
        }
    }
}
