using System;
using System.Collections.Generic;
using LitJson;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// Device data pulled from an LSL inlet, logged to the server's device database.
    /// </summary>
    internal class DeviceLogData : ILogData
    {
        private readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();

        /// <summary>
        /// Sets a field of the entry.
        /// </summary>
        public object this[string field]
        {
            set { m_fields[field] = value; }
        }

        /// <summary>
        /// Log the entry for the logged-in user.
        /// </summary>
        public void Submit()
        {
            DataArcade.Instance.LogLSLData(this);
        }

        /// <summary>
        /// The entry as a JSON object of its fields and the timestamp; a two-dimensional buffer is
        /// written as one array a sample.
        /// </summary>
        public string ToString(double timestamp)
        {
            var entry = new Dictionary<string, object>();
            foreach (var field in m_fields)
            {
                var buffer = field.Value as Array;
                if (buffer != null && buffer.Rank == 2)
                {
                    var samples = new object[buffer.GetLength(0)][];
                    for (int sample = 0; sample != samples.Length; ++sample)
                    {
                        samples[sample] = new object[buffer.GetLength(1)];
                        for (int channel = 0; channel != samples[sample].Length; ++channel)
                            samples[sample][channel] = buffer.GetValue(sample, channel);
                    }
                    entry[field.Key] = samples;
                }
                else
                    entry[field.Key] = field.Value;
            }
            entry[LogFields.Timestamp] = timestamp;
            return JsonMapper.ToJson(entry);
        }
    }
}
