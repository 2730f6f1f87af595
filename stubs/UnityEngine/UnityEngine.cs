// A plain stand-in for the Unity engine, which can't run here: only the members that the Data
// Arcade SDK, its example and its tests call, each doing what Unity does with it. The engine's loop
// is MonoBehaviour.RunFrame, which the host calls once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Clone the object with its children and components. Fields of the clone that refer to
        /// an object inside the original are pointed at that object's copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.Clone(copies);
            foreach (var clone in copies.Values)
            {
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(clone) as Object;
                        if (value != null && copies.ContainsKey(value))
                            field.SetValue(clone, copies[value]);
                    }
                }
            }
            copy.Awaken();
            return copy;
        }

        /// <summary>
        /// Take the object out of its parent and out of the frame loop.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            // The object leaves its parent and the frame loop at once and gets no OnDestroy here;
            // Unity destroys it at the end of the frame and sends OnDestroy.
            gameObject.transform.SetParent(null, false);
            gameObject.m_destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        private bool m_active = true;
        internal bool m_destroyed;
        private readonly Transform m_transform = new Transform();
        private readonly List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            m_transform.m_gameObject = this;
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
        internal bool Destroyed { get { return m_destroyed || (m_transform.parent != null && m_transform.parent.gameObject.Destroyed); } }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.m_gameObject = this;
            m_components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
                behaviour.TryAwake();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in m_components)
                if (component is T)
                    return (T)component;
            return null;
        }

        public void SetActive(bool value)
        {
            m_active = value;
            Awaken();
        }

        // Awake every behaviour that is now active in the hierarchy, children included
        internal void Awaken()
        {
            if (!activeInHierarchy)
                return;
            foreach (var component in m_components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                    behaviour.TryAwake();
            }
            for (int i = 0; i < m_transform.childCount; ++i)
                m_transform.GetChild(i).gameObject.Awaken();
        }

        internal GameObject Clone(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { m_active = m_active };
            copies[this] = copy;
            foreach (var component in m_components)
            {
                var clone = component.Copy(copy);
                copy.m_components.Add(clone);
                copies[component] = clone;
            }
            for (int i = 0; i < m_transform.childCount; ++i)
                m_transform.GetChild(i).gameObject.Clone(copies).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        internal virtual Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.m_gameObject = owner;
            return copy;
        }
    }

    public sealed class Transform : Component
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Transform parent { get { return m_parent; } }
        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public Transform Find(string childName)
        {
            // Only a direct child's exact name matches here, unlike Unity, which also takes a path
            // such as "A/B".
            return m_children.Find(child => child.gameObject.name == childName);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null)
                parent.m_children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly List<MonoBehaviour> s_awake = new List<MonoBehaviour>();

        private bool m_awake;
        private List<IEnumerator> m_coroutines = new List<IEnumerator>();

        /// <summary>
        /// Run one frame: Update on every enabled behaviour of an active object, then one step of
        /// each of its coroutines.
        /// </summary>
        public static void RunFrame()
        {
            s_awake.RemoveAll(behaviour => behaviour.gameObject.Destroyed);
            foreach (var behaviour in s_awake.ToArray())
            {
                // A disabled behaviour's coroutines pause here too; in Unity they keep running
                // until the object is deactivated or destroyed.
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                    continue;
                behaviour.Call("Update");
                // Whatever the routine yields, it resumes on the next frame, unlike Unity, which
                // waits on yield instructions such as WaitForSeconds.
                behaviour.m_coroutines.RemoveAll(routine => !routine.MoveNext());
            }
        }

        // As in Unity, the routine runs at once up to its first yield
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                m_coroutines.Add(routine);
        }

        internal void TryAwake()
        {
            if (m_awake || !gameObject.activeInHierarchy)
                return;
            m_awake = true;
            s_awake.Add(this);
            // Only Awake and Update are ever sent here; Unity also sends OnEnable, Start,
            // OnDisable and others.
            Call("Awake");
        }

        internal override Component Copy(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Copy(owner);
            copy.m_awake = false;
            copy.m_coroutines = new List<IEnumerator>();
            return copy;
        }

        // Unity finds its messages by name, public or private
        private void Call(string message)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    // An exception from the message propagates out of RunFrame or AddComponent
                    // here, while Unity logs it and goes on with the next behaviour.
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_text;

        public TextAsset(string text)
        {
            m_text = text;
        }

        public string text { get { return m_text; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values last only as long as the process, unlike Unity, which saves them between runs.
        /// </summary>
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue)
        {
            return s_values.ContainsKey(key) ? (string)s_values[key] : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            s_values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return s_values.ContainsKey(key) ? (int)s_values[key] : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            s_values[key] = value;
        }

        public static void DeleteAll()
        {
            s_values.Clear();
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

        // As Unity's, a null object gives an empty string
        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonMapper.ToJson(obj);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction m_calls;

        public void AddListener(UnityAction call)
        {
            m_calls += call;
        }

        public void Invoke()
        {
            if (m_calls != null)
                m_calls();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Toggle : Component
    {
        /// <summary>
        /// Setting isOn raises no event here; Unity's Toggle invokes onValueChanged.
        /// </summary>
        public bool isOn;
    }

    public class Button : Component
    {
    }
}
