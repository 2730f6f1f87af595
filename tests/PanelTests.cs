/*
 * Checks the login, logout and error panels against a running server. Credentials kept from a
 * login fill the login panel after the scene is rebuilt, and logout clears the shown user.
 * Requests still complete and report through callbacks when the optional panels are removed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace MelraZo.DataArcadeSDK.Tests
{
    public class PanelTests : SceneTest
    {
        [Fact]
        public void AutologinUsesTheKeptCredentials()
        {
            Start();
            Run("login alice secret");
            // The scene is rebuilt from the same Url, so the username must come from what the
            // earlier login kept.
            BuildScene(Url);

            // Showing the panel fills the name but does not log in; only autologin does.
            Scene.DataArcade.ShowLoginPanel(false);
            Assert.Equal("alice", Scene.Username.text);
            Assert.False(Scene.DataArcade.LoggedIn);

            Assert.Contains("[logout panel] alice (Red)", Run("autologin"));
            Assert.False(Scene.DataArcade.LoginPanel.IsVisible());
        }

        [Fact]
        public void LogoutHidesThePanels()
        {
            Start();
            Run("login alice secret");

            Assert.Equal("", Run("logout").Trim());
            Assert.Equal("", Scene.LogoutUsername.text);
            Assert.DoesNotContain("[logout panel]", Run("autologin"));
        }

        [Fact]
        public void ErrorAndLogoutPanelsAreOptional()
        {
            Start();
            var dataArcade = Scene.DataArcade;
            foreach (var panel in new[] { "m_errorPanel", "m_logoutPanel" })
                typeof(DataArcade).GetField(panel, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dataArcade, null);
            var results = new List<string>();
            Action<string> onSuccess = result => results.Add("success: " + result);
            Action<string> onFailure = message => results.Add("failure: " + message);

            dataArcade.Login("alice", "secret", onSuccess, onFailure);
            dataArcade.SetGameData("{\"level\":5}", onSuccess, onFailure);
            // results[1] is the SetGameData success. results[2] is the failure of GetGameData
            // while the server is down, and results[3] is that request's success after the restart
            // and retry.
            Server.Stop();
            dataArcade.GetGameData(onSuccess, onFailure);
            Server.Start(Server.Port);
            dataArcade.RetryFailedRequest();

            Assert.True(dataArcade.LoggedIn);
            Assert.Equal(new[] { "success: ", "success: {\"level\":5}" }, new[] { results[0], results[3] });
            Assert.StartsWith("failure: Unable to connect", results[2]);
        }
    }
}
