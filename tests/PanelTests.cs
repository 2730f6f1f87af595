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
            BuildScene(Url);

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
    }
}
