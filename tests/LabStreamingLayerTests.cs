/*
 * Drives the example scene through text commands to check that outlets appear in the stream list,
 * that attaching a stream turns it into an inlet whose samples reach the server's LSL log, and
 * when inlets are dropped. Each test starts the scene, logs in and creates outlets before listing
 * streams. The attach index comes from the rows that "streams" has just shown, so that command
 * must run first.
 */
using System;
using LitJson;
using MelraZo.DataArcadeSDK.Example;
using Xunit;

namespace MelraZo.DataArcadeSDK.Tests
{
    public class LabStreamingLayerTests : SceneTest
    {
        [Fact]
        public void AttachedStreamIsListedFirstAndLogsItsSamples()
        {
            Start();
            Run("login alice secret");
            Run("outlet Gaze Position");
            Run("outlet Hand Position");
            string streams = Run("streams");
            // Gaze was created first, so hand > 0 shows it sits after Gaze before anything is
            // attached.
            int hand = IndexOf("Hand");
            Assert.True(hand > 0);
            Assert.Contains(hand + ": Hand [Position, Hand] ATTACH (white)", streams);

            // Attaching turns the row's button to DETACH (red). After "refresh" the attached
            // stream is listed at index 0, which is why the later commands use 0.
            Assert.Contains(hand + ": Hand [Position, Hand] DETACH (red)", Run("attach " + hand));
            Assert.Contains("0: Hand [Position, Hand] DETACH (red)", Run("refresh"));
            Run("write 1 2");
            Run("write 3.5 -4");

            // Each write becomes its own log entry, so "write 1 2" gives Samples [[1,2]]: one
            // sample of two channels. Device joins the three words shown in the row label.
            var first = JsonMapper.ToObject(Server.LslData[0]);
            Assert.Equal("[[1,2]] [[3.5,-4]]", first["Samples"].ToJson() + " " + JsonMapper.ToObject(Server.LslData[1])["Samples"].ToJson());
            Assert.Equal("Hand,Position,Hand", (string)first["Device"]);
            // Timestamps are seconds since the Unix epoch and may be up to 10 seconds older than
            // now.
            double now = (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
            Assert.InRange((double)first["Timestamps"][0], now - 10, now);

            Assert.Contains("0: Hand [Position, Hand] ATTACH (white)", Run("detach 0"));
            Assert.Empty(Scene.LabStreamingLayer.Inlets);
        }

        [Fact]
        public void LogoutDropsTheInlets()
        {
            Start();
            Run("login alice secret");
            Run("outlet Foot Position");
            Run("streams");
            Run("attach " + IndexOf("Foot"));
            Assert.Single(Scene.LabStreamingLayer.Inlets);

            Run("logout");
            Assert.Empty(Scene.LabStreamingLayer.Inlets);
        }

        [Fact]
        public void HighFrequencyToggleIsKept()
        {
            Start();
            Run("hf on");
            // Rebuilding the scene from the same Url shows that the hf setting outlives the scene.
            BuildScene(Url);

            Assert.Contains("[streams panel] high frequency on", Run("streams"));
        }

        [Fact]
        public void InactiveLayerGivesANullOutlet()
        {
            // A null URL with empty JSON, and the layer disabled before Activate, makes
            // CreateOutlet return an LSLNullOutlet.
            Scene = new Scene(null, "{}");
            Scene.LabStreamingLayer.enabled = false;
            Scene.Activate();

            Assert.IsType<LSLNullOutlet>(Scene.LabStreamingLayer.CreateOutlet("Head", "Head", "Position", 2, LabStreamingLayer.ChannelFormat.Float32));
        }

        /// <summary>
        /// Matches the start of a row's text against the name plus a space, so "Hand" never matches
        /// a longer name. Returns -1 when no row matches.
        /// </summary>
        private int IndexOf(string stream)
        {
            return Scene.StreamItems().FindIndex(item => item.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text.StartsWith(stream + " "));
        }
    }
}
