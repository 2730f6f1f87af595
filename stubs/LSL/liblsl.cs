// A small working stand-in for the liblsl binding and its native library, which no registry serves
// here, with only what the SDK calls. Its streams live in this process: an outlet's stream is
// visible to resolvers from the outlet's construction, and an inlet receives the samples pushed
// after it opened, each stamped with the local clock (seconds) of its push.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace MelraZo.DataArcadeSDK.Internal.LSL
{
    public static class liblsl
    {
        public enum channel_format_t
        {
            cf_undefined = 0,
            cf_float32 = 1,
            cf_double64 = 2,
            cf_string = 3,
            cf_int32 = 4,
            cf_int16 = 5,
            cf_int8 = 6,
            cf_int64 = 7,
        }

        private static readonly List<StreamOutlet> s_outlets = new List<StreamOutlet>();
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();

        /// <summary>
        /// The version of the library, as major * 100 + minor.
        /// </summary>
        public static int library_version()
        {
            return 116;
        }

        public class StreamInfo
        {
            private readonly string m_name;
            private readonly string m_type;
            private readonly int m_channelCount;
            private readonly channel_format_t m_channelFormat;
            private readonly string m_sourceId;

            public StreamInfo(string name, string type, int channel_count, double nominal_srate, channel_format_t channel_format, string source_id)
            {
                m_name = name;
                m_type = type;
                m_channelCount = channel_count;
                m_channelFormat = channel_format;
                m_sourceId = source_id;
            }

            public string name() { return m_name; }
            public string type() { return m_type; }
            public int channel_count() { return m_channelCount; }
            public channel_format_t channel_format() { return m_channelFormat; }
            public string source_id() { return m_sourceId; }
        }

        public class StreamOutlet
        {
            internal readonly StreamInfo m_info;
            internal readonly List<StreamInlet> m_inlets = new List<StreamInlet>();

            public StreamOutlet(StreamInfo info)
            {
                m_info = info;
                s_outlets.Add(this);
            }

            public void push_sample(float[] data)
            {
                double timestamp = s_clock.Elapsed.TotalSeconds;
                foreach (var inlet in m_inlets)
                    inlet.m_samples.Enqueue(new KeyValuePair<double, float[]>(timestamp, (float[])data.Clone()));
            }
        }

        public class StreamInlet
        {
            private readonly StreamOutlet m_outlet;
            internal readonly Queue<KeyValuePair<double, float[]>> m_samples = new Queue<KeyValuePair<double, float[]>>();

            public StreamInlet(StreamInfo info)
            {
                m_outlet = s_outlets.Find(outlet => outlet.m_info.source_id() == info.source_id());
                m_outlet.m_inlets.Add(this);
            }

            public void close_stream()
            {
                m_outlet.m_inlets.Remove(this);
            }

            public int pull_chunk(float[,] buffer, double[] timestamps) { return Pull(buffer, timestamps); }
            public int pull_chunk(double[,] buffer, double[] timestamps) { return Pull(buffer, timestamps); }
            public int pull_chunk(string[,] buffer, double[] timestamps) { return Pull(buffer, timestamps); }
            public int pull_chunk(int[,] buffer, double[] timestamps) { return Pull(buffer, timestamps); }
            public int pull_chunk(short[,] buffer, double[] timestamps) { return Pull(buffer, timestamps); }
            public int pull_chunk(char[,] buffer, double[] timestamps) { return Pull(buffer, timestamps); }

            // Fill up to the buffer's rows with the samples waiting, converted to the buffer's type
            private int Pull<T>(T[,] buffer, double[] timestamps)
            {
                int count = 0;
                for (; count < buffer.GetLength(0) && m_samples.Count > 0; ++count)
                {
                    var sample = m_samples.Dequeue();
                    for (int channel = 0; channel < buffer.GetLength(1); ++channel)
                    {
                        // char holds cf_int8 values
                        float value = sample.Value[channel];
                        buffer[count, channel] = (typeof(T) == typeof(char)) ? (T)(object)(char)(sbyte)value : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                    }
                    timestamps[count] = sample.Key;
                }
                return count;
            }
        }

        public class ContinuousResolver
        {
            /// <summary>
            /// The streams open now.
            /// </summary>
            public StreamInfo[] results()
            {
                return s_outlets.ConvertAll(outlet => outlet.m_info).ToArray();
            }
        }
    }
}
