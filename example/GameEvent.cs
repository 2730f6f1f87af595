/*
 * A log entry holding an event id and a text; ToString turns them, with the caller's timestamp,
 * into JSON with the id as a number.
 */
using System.Collections.Generic;
using LitJson;

namespace MelraZo.DataArcadeSDK.Example
{
    /// <summary>
    /// A game's log entry: an event with its text.
    /// </summary>
    public class GameEvent : ILogData
    {
        private readonly EventID m_eventId;
        private readonly string m_data;

        public GameEvent(EventID eventId, string data)
        {
            m_eventId = eventId;
            m_data = data;
        }

        public string ToString(double timestamp)
        {
            return JsonMapper.ToJson(new Dictionary<string, object> { { "event_id", (int)m_eventId }, { "data", m_data }, { "timestamp", timestamp } });
        }
    }
}
