using System;
using System.IO;
using MelraZo.DataArcadeSDK.Example;
using MelraZo.DataArcadeSDK.Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelraZo.DataArcadeSDK.Tests
{
    /// <summary>
    /// A test on the example's scene and commands, with a server stand-in of its own.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected DataArcadeServer Server;
        protected Scene Scene;
        private StringWriter m_output;
        private Commands m_commands;

        protected string Url { get { return string.Format("http://127.0.0.1:{0}/", Server.Port); } }

        /// <summary>
        /// Start a server with alice (team Red) and bob (no team), and a scene against it.
        /// </summary>
        protected void Start(double inactivityLimit = 0)
        {
            PlayerPrefs.DeleteAll();
            if (Server != null)
                Server.Stop();
            Server = new DataArcadeServer(new[] { "alice:secret:Red", "bob:pw" }, inactivityLimit);
            Server.Start(0);
            BuildScene(Url);
        }

        /// <summary>
        /// An active scene against url, or in stubbed mode with a login stub.
        /// </summary>
        protected void BuildScene(string url, string loginStub = null)
        {
            if (Scene != null)
                Destroy();
            Scene = new Scene(url, loginStub);
            Scene.Activate();
            m_output = new StringWriter();
            m_commands = new Commands(Scene, m_output);
        }

        /// <summary>
        /// Run one of the example's commands, giving what it wrote out.
        /// </summary>
        protected string Run(string line)
        {
            m_output.GetStringBuilder().Clear();
            m_commands.Execute(line);
            return m_output.ToString();
        }

        public void Dispose()
        {
            Destroy();
            if (Server != null)
                Server.Stop();
        }

        private void Destroy()
        {
            foreach (var root in Scene.Roots)
                UnityEngine.Object.Destroy(root);
        }
    }
}
