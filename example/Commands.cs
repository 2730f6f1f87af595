/*
 * Drives the example's scene from text commands. Execute splits a line into words and maps the
 * first word onto a panel handler, an SDK call or a Lab Streaming Layer outlet, then runs one
 * frame and prints the scene's description. Callbacks and the two SDK events write to the same
 * writer, so their lines mix with the panel lines. The outlet is kept between commands, so outlet
 * has to come before write.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace MelraZo.DataArcadeSDK.Example
{
    /// <summary>
    /// The example's commands, one a line: each is a player's click or a game's call on the scene,
    /// followed by a frame. What comes back is written out: the callbacks' results, the events,
    /// and the shown panels' texts.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Used by wait as the pause between frames, which is about 0.0167 seconds.
        /// </summary>
        private const float FrameSeconds = 1f / 60;

        private readonly Scene m_scene;
        private readonly TextWriter m_output;
        /// <summary>
        /// Null until an outlet command sets it; write calls through it.
        /// </summary>
        private ILSLOutlet m_outlet;

        public Commands(Scene scene, TextWriter output)
        {
            m_scene = scene;
            m_output = output;
            // Both events carry no result, so each prints as a fixed line among the command
            // output.
            scene.DataArcade.onInactivityWarning.AddListener(() => m_output.WriteLine("event: inactivity warning"));
            scene.DataArcade.onSessionAborted.AddListener(() => m_output.WriteLine("event: session aborted"));
        }

        /// <summary>
        /// Run a command; false for quit.
        /// </summary>
        public bool Execute(string line)
        {
            // The line is split on single spaces, so two spaces in a row give an empty word. rest
            // keeps everything after the command, spaces included, which suits data texts;
            // "setdata a b" gives rest "a b".
            var words = line.Trim().Split(' ');
            string rest = line.Trim().Substring(words[0].Length).Trim();
            var dataArcade = m_scene.DataArcade;
            var lsl = m_scene.LabStreamingLayer;
            Action<string> onSuccess = result => m_output.WriteLine("success: " + result);
            Action<string> onFailure = message => m_output.WriteLine("failure: " + message);

            switch (words[0])
            {
                case "login":
                    // The panel is shown without autologin, then the fields are filled and the
                    // click is made as a player would. login with fewer than two arguments throws
                    // IndexOutOfRangeException on words.
                    dataArcade.ShowLoginPanel(false);
                    m_scene.Username.text = words[1];
                    m_scene.Password.text = words[2];
                    dataArcade.LoginPanel.OnLoginButtonClick();
                    break;
                case "autologin": dataArcade.ShowLoginPanel(true); break;
                case "logout": dataArcade.LogoutPanel.OnLogoutButtonClick(); break;
                case "touch": dataArcade.TouchSession(onSuccess, onFailure); break;
                case "getdata": dataArcade.GetGameData(onSuccess, onFailure); break;
                case "setdata": dataArcade.SetGameData(rest, onSuccess, onFailure); break;
                case "deletedata": dataArcade.DeleteGameData(onSuccess, onFailure); break;
                // rest must parse as an int; any other text throws FormatException out of Execute.
                case "getteam": dataArcade.GetGameTeamData(int.Parse(rest), onSuccess, onFailure); break;
                case "setteam": dataArcade.SetGameTeamData(rest, onSuccess, onFailure); break;
                case "deleteteam": dataArcade.DeleteGameTeamData(onSuccess, onFailure); break;
                case "teams":
                    // The teams JSON is taken from the line itself and nothing is fetched; each
                    // team prints as one line.
                    foreach (var team in dataArcade.ParseTeamsData(rest))
                        m_output.WriteLine("team {0} {1}: {2}", team.id, team.name, team.data);
                    break;
                // Every log entry is sent as a GameClick event with rest as its data.
                case "log": dataArcade.LogData(new GameEvent(EventID.GameClick, rest), onSuccess, onFailure); break;
                case "outlet": m_outlet = lsl.CreateOutlet(words[1], words[1], words[2], 2, LabStreamingLayer.ChannelFormat.Float32); break;
                // Both numbers are parsed with the invariant culture, so "0.5" needs a dot in any
                // locale.
                case "write": m_outlet.Write(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture))); break;
                case "streams": lsl.StreamsPanel.Show(); break;
                case "refresh": lsl.StreamsPanel.OnRefreshButtonClick(); break;
                case "attach":
                // attach and detach run the same click on the item at index rest, so which one
                // happens depends on the item's state and not on the word.
                case "detach": m_scene.StreamItems()[int.Parse(rest)].OnButtonClick(); break;
                case "hf":
                    // The toggle is set and its handler is called by hand, because setting isOn
                    // raises no event. Any word but "on" means off.
                    m_scene.HighFrequencyToggle.isOn = rest == "on";
                    lsl.StreamsPanel.OnHighFrequencyUpdatesToggle(rest == "on");
                    break;
                case "retry": dataArcade.ErrorPanel.OnRetryButtonClick(); break;
                case "abort": dataArcade.ErrorPanel.OnAbortButtonClick(); break;
                case "wait":
                    var stopwatch = Stopwatch.StartNew();
                    // rest is parsed again on each pass. Frames run with a sleep of FrameSeconds
                    // between them until the time has passed, so timers advance as in real time;
                    // wait 2 runs at most about 120 frames, fewer when frames are slow.
                    while (stopwatch.Elapsed.TotalSeconds < double.Parse(rest, CultureInfo.InvariantCulture))
                    {
                        MonoBehaviour.RunFrame();
                        Thread.Sleep(TimeSpan.FromSeconds(FrameSeconds));
                    }
                    break;
                // quit returns before the trailing frame, so nothing is printed for it.
                case "quit": return false;
                default: m_output.WriteLine("unknown command: " + words[0]); break;
            }

            // Every other command, unknown ones included, gets one frame, so that handlers and
            // coroutines it started take a step before the scene is described.
            MonoBehaviour.RunFrame();
            m_output.WriteLine(m_scene.Describe());
            return true;
        }
    }
}
