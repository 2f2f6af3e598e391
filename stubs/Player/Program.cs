// Stands in for the Unity player's start: sets the data paths, holds the scenes, loads the first one and steps the
// player loop in real time at the game's frame rate, applying the typed commands (Commands) between frames.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public class Program
    {
        static void Main(string[] args)
        {
            string repo = FindRepo(Directory.GetCurrentDirectory()) ?? FindRepo(AppContext.BaseDirectory);
            if (repo == null)
            {
                Console.Error.WriteLine("StreamingAssets/ not found above the current folder or the program");
                Environment.Exit(1);
            }
            string persistent = Path.Combine(repo, "persistent");
            string first = "launch", start = null;
            double seconds = double.MaxValue;
            long frames = long.MaxValue;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--persistent": persistent = Path.GetFullPath(args[++i]); break;
                    case "--launch-id": first = "launch_id"; break;
                    case "--offline": start = "offline"; break;
                    case "--online": start = "online"; break;
                    case "--frames": frames = long.Parse(args[++i]); break;
                    case "--seconds": seconds = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    default:
                        Console.Error.WriteLine("usage: Player [--offline | --online | --launch-id] [--persistent <dir>] [--frames N] [--seconds N]");
                        Environment.Exit(2);
                        break;
                }
            }
            // Unity sets these two paths itself and makes them read-only. Here they are assigned
            // from the repository folder or --persistent.
            Application.streamingAssetsPath = Path.Combine(repo, "StreamingAssets");
            Application.persistentDataPath = persistent;

            Scenes.Register();
            SceneManager.LoadScene(first);
            Commands commands = new Commands(Console.Out);
            commands.ReadFrom(Console.In);
            Stopwatch clock = Stopwatch.StartNew();
            double due = 0;
            for (long frame = 0; frame < frames && Time.realtimeSinceStartup < seconds && !commands.m_Quit && !Application.quitRequested; frame++)
            {
                // the first frame has loaded the first scene
                if (frame == 1 && start != null) Scenes.PressStart(commands, start == "offline");
                if (frame > 0 && !Scenes.Starting(start)) commands.Apply();
                // Unity measures each frame's deltaTime. Here every frame advances by the fixed
                // frame time, and the sleep only keeps the steps near real time.
                float dt = Scenes.FrameTime();
                EngineLoop.Step(dt);
                due += dt;
                int ahead = (int)((due - clock.Elapsed.TotalSeconds) * 1000);
                if (ahead > 0) Thread.Sleep(ahead);
            }
            // the player's exit: OnApplicationQuit and PlayerPrefs saved, and the objects destroyed at the frame's end
            if (!Application.quitRequested)
            {
                Application.Quit();
                EngineLoop.Step(0f);
            }
        }

        // the repository: the first folder up from dir that holds StreamingAssets/ and Game.csproj
        static string FindRepo(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets")) && File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                    return d.FullName;
            return null;
        }
    }
}
