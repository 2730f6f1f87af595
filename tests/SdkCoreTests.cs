/*
 * Covers the SDK with no server, where a null URL plus JSON login stub text answers login and game
 * data requests locally, and the startup checks on configuration. The tests trace how stub error
 * codes become login-panel messages or a fatal error panel. They also check how disable_logging
 * stops logged events and how team data is parsed.
 */
using System;
using System.IO;
using Xunit;

namespace MelraZo.DataArcadeSDK.Tests
{
    public class SdkCoreTests : SceneTest
    {
        /// <summary>
        /// The "{0}" marker is swapped with Replace rather than string.Format, whose brace parsing
        /// the JSON braces would break.
        /// </summary>
        private const string LoginStub = "{\"error_code\": 0, \"api_key\": \"stub\", \"username\": \"player\", \"inactivity_limit\": 0, \"disable_logging\": {0}, \"team\": {\"id\": 1, \"name\": \"Blue\"}}";

        [Fact]
        public void StubbedModeLogsInFromTheStubAndKeepsGameData()
        {
            // Game data set after the stubbed login is read back until deleted, after which
            // getdata succeeds with empty text.
            BuildScene(null, File.ReadAllText("LoginStub.json"));

            Assert.Contains("[logout panel] player (Blue)", Run("login x y"));
            Run("setdata {\"level\":3}");
            Assert.Contains("success: {\"level\":3}", Run("getdata"));
            Run("deletedata");
            Assert.Contains("success: \n", Run("getdata"));
        }

        [Fact]
        public void StubLoginErrorCodesFailOrAreFatal()
        {
            // Codes 5 and 12 show messages on the login panel, and 12 takes its text from the
            // stub's error field. Code 7 opens the error panel with Abort as the only choice.
            BuildScene(null, "{\"error_code\": 5}");
            Assert.Contains("[login panel] Your account is not registered for this game.", Run("login x y"));
            Assert.False(Scene.DataArcade.LoggedIn);

            BuildScene(null, "{\"error_code\": 12, \"error\": \"Device data refused\"}");
            Assert.Contains("[login panel] Device data refused", Run("login x y"));

            BuildScene(null, "{\"error_code\": 7}");
            Assert.Contains("[error panel: Abort] No session could be found. Please log in.", Run("login x y"));
        }

        [Fact]
        public void LogDataSendsNothingWhenTheLoginDisablesLogging()
        {
            // disable_logging as the number 1 or the string "1" both block logging. Only 0 lets
            // the log command report success with "{}".
            foreach (var disabled in new[] { "1", "\"1\"", "0" })
            {
                BuildScene(null, LoginStub.Replace("{0}", disabled));
                Run("login x y");
                Assert.Equal(disabled == "0", Run("log clicked").Contains("success: {}"));
            }
        }

        [Fact]
        public void ParseTeamsDataGivesTheTeams()
        {
            BuildScene(null, "{}");
            // A team's data may be JSON text or null. Teams keep the order given.
            var teams = Scene.DataArcade.ParseTeamsData("{\"teams\": [{\"id\": 1, \"name\": \"Red\", \"data\": \"{}\"}, {\"id\": 2, \"name\": \"Blue\", \"data\": null}]}");

            Assert.Equal(2, teams.Count);
            Assert.Equal(new object[] { 1, "Red", "{}" }, new object[] { teams[0].id, teams[0].name, teams[0].data });
            Assert.Equal("Blue", teams[1].name);
        }

        [Fact]
        public void StartupChecksTheConfiguration()
        {
            // Console output is captured to read the startup messages and is restored in finally
            // even when an assertion throws.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Start();
                Assert.Contains("[DataArcade] Using server \"Example\"", log.ToString());
                Assert.Contains("[LSL] Version 1.16", log.ToString());
                // An empty URL is an invalid configuration: DataArcade deactivates, and later
                // requests such as touch report no failure.
                BuildScene("");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("[DataArcade] Deactivated due to an invalid configuration", log.ToString());
            Assert.True(Scene.DataArcade.Inactive);
            Assert.DoesNotContain("failure", Run("touch"));
        }
    }
}
