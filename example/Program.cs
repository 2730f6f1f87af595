using System;
using System.IO;

namespace MelraZo.DataArcadeSDK.Example
{
    /// <summary>
    /// Does Unity's part for the SDK: builds and activates the scene, then reads the commands from
    /// standard input. Usage: Example SERVER_URL, or Example --stubbed LOGIN_STUB_FILE.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var scene = (args[0] == "--stubbed") ? new Scene(null, File.ReadAllText(args[1])) : new Scene(args[0]);
            scene.Activate();

            var commands = new Commands(scene, Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                //As Unity's console does, an exception is logged and the game goes on
                try
                {
                    if (!commands.Execute(line))
                        break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0}: {1}", e.GetType().Name, e.Message);
                }
            }
        }
    }
}
