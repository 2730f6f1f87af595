/*
 * Runs the SDK against a live server through the example scene's commands. The tests cover login
 * and the kept universal id, game and team data storage, session inactivity, lost connections and
 * retry, and what reaches the game log. Each test calls Start and logs in before the data
 * commands. The server is stopped and restarted on the same port to cut and restore the connection
 * mid-session.
 */
using LitJson;
using MelraZo.DataArcadeSDK.Example;
using MelraZo.DataArcadeSDK.Stubs;
using UnityEngine;
using Xunit;

namespace MelraZo.DataArcadeSDK.Tests
{
    public class ServerPathTests : SceneTest
    {
        [Fact]
        public void LoginShowsTheUserAndKeepsTheUniversalId()
        {
            Start();

            Assert.Contains("[logout panel] alice (Red)", Run("login alice secret"));
            Assert.Equal("Red", Scene.DataArcade.User.Team.name);
            // The universal id is kept in PlayerPrefs under DA_UniversalId. Logging out and back
            // in, even after another user, must leave it unchanged.
            string universalId = PlayerPrefs.GetString("DA_UniversalId", null);
            Assert.NotNull(universalId);

            Assert.DoesNotContain("[logout panel]", Run("logout"));
            Assert.False(Scene.DataArcade.LoggedIn);
            // Bob has no team, so the logout panel shows only his name and User.Team is null.
            Assert.Contains("[logout panel] bob\n", Run("login bob pw"));
            Assert.Null(Scene.DataArcade.User.Team);
            Run("login alice secret");
            Assert.Equal(universalId, PlayerPrefs.GetString("DA_UniversalId", null));
        }

        [Fact]
        public void WrongPasswordIsAnInvalidLogin()
        {
            Start();

            Assert.Contains("[login panel] Invalid login.", Run("login alice wrong"));
            Assert.False(Scene.DataArcade.LoggedIn);
        }

        [Fact]
        public void GameAndTeamDataAreSetGotAndDeleted()
        {
            Start();
            Run("login alice secret");

            Run("setdata {\"level\":3}");
            Assert.Contains("success: {\"level\":3}", Run("getdata"));
            Run("deletedata");
            Assert.Contains("success: \n", Run("getdata"));

            Run("setteam {\"score\":5}");
            // Team -1 gives the logged-in user's team data, which here matches team 1. Team 2 has
            // none, so it succeeds with empty text.
            Assert.Contains("success: {\"score\":5}", Run("getteam -1"));
            Assert.Contains("success: {\"score\":5}", Run("getteam 1"));
            Assert.Contains("success: \n", Run("getteam 2"));
            Run("deleteteam");
            Assert.Contains("success: \n", Run("getteam -1"));
        }

        [Fact]
        public void TouchSessionRestartsTheInactivityTimer()
        {
            Start();
            Run("login alice secret");
            // The 0.3 s wait lets inactive time build up. Touch must reset it, leaving less than
            // 0.2 s.
            Run("wait 0.3");

            Assert.Contains("success: ", Run("touch"));
            Assert.InRange(Scene.DataArcade.InactiveSecondsElapsed, 0, 0.2);
        }

        [Fact]
        public void InactivityWarnsThenExpiresTheSession()
        {
            // With Start(0) a 0.3 s wait shows no error and the session stays. With Start(0.02)
            // the warning already appears during login, and the session expires within a 1.5 s
            // wait.
            Start(0);
            Run("login alice secret");
            Assert.DoesNotContain("[error panel", Run("wait 0.3"));
            Assert.True(Scene.DataArcade.LoggedIn);

            Start(0.02);
            Assert.Contains("event: inactivity warning", Run("login alice secret"));
            Assert.Contains("[error panel: Abort] Your session has expired. Please log in again.", Run("wait 1.5"));
            Assert.Contains("event: session aborted", Run("abort"));
            Assert.False(Scene.DataArcade.LoggedIn);
        }

        [Fact]
        public void LostConnectionCanBeRetried()
        {
            Start();
            Run("login alice secret");
            // With the server down, setdata fails with Retry and Abort. The failed request stays
            // queued, so a new login is refused until the retry succeeds and stores level 4.
            Server.Stop();

            Assert.Contains("[error panel: Retry, Abort] Communication with Data Arcade has been interrupted.", Run("setdata {\"level\":4}"));
            Assert.Contains("[login panel] The request queue is not empty", Run("login alice secret"));
            Server.Start(Server.Port);
            Assert.DoesNotContain("[error panel", Run("retry"));
            Assert.Contains("success: {\"level\":4}", Run("getdata"));

            // With the server down again, touch fails and abort ends the session.
            Server.Stop();
            Run("touch");
            Assert.Contains("event: session aborted", Run("abort"));
            Assert.False(Scene.DataArcade.LoggedIn);
        }

        [Fact]
        public void UnknownApiKeyIsFatal()
        {
            Start();
            Run("login alice secret");
            Server.Stop();
            int port = Server.Port;
            // A fresh server on the same port is built with an empty string array, so the session
            // from the earlier login is unknown to it. Touch then gets the fatal no-session error.
            Server = new DataArcadeServer(new string[0], 0);
            Server.Start(port);

            Assert.Contains("[error panel: Abort] No session could be found. Please log in.", Run("touch"));
        }

        [Fact]
        public void LogDataReachesTheGameLogWithTheFrameTimestamp()
        {
            Start();
            Run("login alice secret");

            // The timestamp is read before LogData, so the entry must carry this frame's timestamp
            // and not the time it was sent.
            double frameTimestamp = Scene.DataArcade.FrameTimestamp;
            Scene.DataArcade.LogData(new GameEvent(EventID.LevelStart, "level 1"));

            var entry = JsonMapper.ToObject(Assert.Single(Server.GameLog));
            Assert.Equal("level 1", (string)entry["data"]);
            Assert.Equal(frameTimestamp, (double)entry["timestamp"]);
        }
    }
}
