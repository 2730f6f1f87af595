/*
 * Builds in code the object tree that a Unity scene would hold: a DataArcade root with error,
 * login and logout panels, and a LabStreamingLayer root with a streams panel and an inactive
 * stream-item prefab. Add makes the named children and Set fills the private fields. Both roots
 * start inactive, so every reference is in place before any Awake runs, and Activate wakes them
 * later. StreamItems and Describe read the streams list and the visible panels back for the
 * example's output.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MelraZo.DataArcadeSDK.Example
{
    /// <summary>
    /// The scene that a Unity scene would hold for the SDK, built through the Unity stand-in. The
    /// serialised private fields are set by reflection, as Unity's loader sets them.
    /// </summary>
    public class Scene
    {
        public readonly GameObject[] Roots;
        public readonly DataArcade DataArcade;
        public readonly LabStreamingLayer LabStreamingLayer;
        public readonly InputField Username;
        public readonly InputField Password;
        public readonly Text LoginMessage;
        public readonly Text LogoutUsername;
        public readonly Text ErrorMessage;
        public readonly GameObject RetryButton;
        public readonly Toggle HighFrequencyToggle;
        public readonly Transform StreamsList;

        /// <summary>
        /// A scene with one server entry for url, or in stubbed mode with the login stub when
        /// there is one. It is built inactive: Activate wakes it.
        /// </summary>
        public Scene(string url, string loginStub = null)
        {
            var dataArcadeObject = new GameObject("DataArcade");
            // Inactive, so AddComponent below does not run DataArcade's Awake before its fields
            // are set.
            dataArcadeObject.SetActive(false);
            DataArcade = dataArcadeObject.AddComponent<DataArcade>();
            // The single server entry; its GameId and GameVersion become the game_id and
            // game_version headers of every request.
            Set(DataArcade, "m_servers", new[] { new Server { Name = "Example", Url = url, GameId = 1, GameVersion = "1.0" } });
            if (loginStub != null)
            {
                // Only with a login stub are these two fields set; without one they keep their
                // defaults.
                Set(DataArcade, "m_stubbedServer", true);
                Set(DataArcade, "m_loginStubAsset", new TextAsset(loginStub));
            }

            var errorPanel = Add<UIErrorPanel>(dataArcadeObject, "ErrorPanel");
            // The same Text goes to the panel and into ErrorMessage, so Describe reads what the
            // panel writes.
            Set(errorPanel, "m_message", ErrorMessage = Add<Text>(errorPanel.gameObject, "Message"));
            Set(errorPanel, "m_retryButton", Add<Button>(errorPanel.gameObject, "RetryButton"));
            // Looked up by name, because Describe needs this object's own active flag to tell
            // whether Retry is offered.
            RetryButton = errorPanel.transform.Find("RetryButton").gameObject;
            Set(DataArcade, "m_errorPanel", errorPanel);

            var loginPanel = Add<UILoginPanel>(dataArcadeObject, "LoginPanel");
            Set(loginPanel, "m_username", Username = Add<InputField>(loginPanel.gameObject, "Username"));
            Set(loginPanel, "m_password", Password = Add<InputField>(loginPanel.gameObject, "Password"));
            Set(loginPanel, "m_message", LoginMessage = Add<Text>(loginPanel.gameObject, "Message"));
            Set(DataArcade, "m_loginPanel", loginPanel);

            var logoutPanel = Add<UILogoutPanel>(dataArcadeObject, "LogoutPanel");
            Set(logoutPanel, "m_username", LogoutUsername = Add<Text>(logoutPanel.gameObject, "Username"));
            Set(DataArcade, "m_logoutPanel", logoutPanel);

            var lslObject = new GameObject("LabStreamingLayer");
            lslObject.SetActive(false);
            LabStreamingLayer = lslObject.AddComponent<LabStreamingLayer>();
            var streamsPanel = Add<UIStreamsPanel>(lslObject, "StreamsPanel");
            // The toggle is not handed to the panel: the hf command sets it and calls the panel's
            // handler itself.
            HighFrequencyToggle = Add<Toggle>(streamsPanel.gameObject, "Toggle");
            Set(streamsPanel, "m_refreshButton", Add<Button>(streamsPanel.gameObject, "RefreshButton"));
            var list = new GameObject("List");
            list.transform.SetParent(streamsPanel.transform, false);
            // The panel gets the GameObject, while StreamsList keeps its Transform, whose children
            // StreamItems reads.
            Set(streamsPanel, "m_streamsList", list);
            StreamsList = list.transform;
            Set(LabStreamingLayer, "m_streamsPanel", streamsPanel);

            //The stream item prefab, stored inactive
            var prefab = new GameObject("StreamItem");
            // Kept inactive, so its UIStreamItem never wakes. It has no parent, so it sits under
            // neither root.
            prefab.SetActive(false);
            var item = prefab.AddComponent<UIStreamItem>();
            Set(item, "m_text", Add<Text>(prefab, "Text"));
            var button = Add<Button>(prefab, "Button");
            Set(item, "m_button", button);
            // The Image is on the button's own object, which is where Describe reads the colour.
            Set(item, "m_buttonForeground", button.gameObject.AddComponent<Image>());
            Set(item, "m_buttonText", Add<Text>(button.gameObject, "Label"));
            Set(streamsPanel, "m_streamItemPrefab", prefab);

            // The prefab is left out of Roots, so Activate never switches it on.
            Roots = new[] { dataArcadeObject, lslObject };
        }

        /// <summary>
        /// Activate the scene, which wakes its behaviours.
        /// </summary>
        public void Activate()
        {
            // Each root wakes every behaviour under it as it is switched on: DataArcade's tree
            // first, then LabStreamingLayer's.
            foreach (var root in Roots)
                root.SetActive(true);
        }

        /// <summary>
        /// The stream items that the streams panel lists.
        /// </summary>
        public List<UIStreamItem> StreamItems()
        {
            var items = new List<UIStreamItem>();
            // Items come in child order, so the index a command gives matches the number that
            // Describe prints.
            for (int i = 0; i < StreamsList.childCount; ++i)
                items.Add(StreamsList.GetChild(i).GetComponent<UIStreamItem>());
            return items;
        }

        /// <summary>
        /// The shown panels with their texts, one line each (stream items: text, button, colour).
        /// </summary>
        public string Describe()
        {
            var lines = new List<string>();
            // Each visible panel adds one line in a fixed order; with no panel visible the result
            // is an empty string.
            if (DataArcade.LoginPanel.IsVisible())
                lines.Add("[login panel] " + LoginMessage.text);
            if (DataArcade.LogoutPanel.IsVisible())
                lines.Add("[logout panel] " + LogoutUsername.text);
            if (DataArcade.ErrorPanel.IsVisible())
                lines.Add((RetryButton.activeSelf ? "[error panel: Retry, Abort] " : "[error panel: Abort] ") + ErrorMessage.text);
            if (LabStreamingLayer.StreamsPanel.IsVisible())
            {
                lines.Add("[streams panel] high frequency " + (HighFrequencyToggle.isOn ? "on" : "off"));
                var items = StreamItems();
                for (int i = 0; i < items.Count; ++i)
                {
                    var button = items[i].transform.Find("Button");
                    // An item with text "S", label "Attach" and a red image prints "  0: S Attach
                    // (red)". Any colour that is not exactly red prints as white.
                    lines.Add(string.Format("  {0}: {1} {2} ({3})", i, items[i].transform.Find("Text").GetComponent<Text>().text,
                        button.Find("Label").GetComponent<Text>().text, button.GetComponent<Image>().color.Equals(Color.red) ? "red" : "white"));
                }
            }
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Makes a named child in the parent's transform list and adds T to it; T needs a
        /// parameterless constructor because AddComponent requires one.
        /// </summary>
        private static T Add<T>(GameObject parent, string name) where T : Component, new()
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        private static void Set(object target, string field, object value)
        {
            // A misspelt name, or a private field declared on a base class, makes GetField return
            // null and SetValue throw NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
