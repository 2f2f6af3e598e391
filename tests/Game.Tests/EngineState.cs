// The engine stand-in (objects, clock, scenes, persistent folder, PlayerPrefs) and the game's singletons are static:
// tests that touch them must not run at the same time, so the test collections run one after another.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts on a clean engine with its own empty persistent folder, as a fresh install would.
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// This is a per-test persistent folder, deleted in Dispose.
        /// </summary>
        protected readonly string m_Dir;

        // the requests the client sent, by type name ("PvpMatch+request"), as NetManager.SendToServer logs them
        protected readonly List<string> m_Sent = new List<string>();

        // the settings that the launch screen and the tests change, given back after each test
        readonly bool m_OffLine = Setting.OffLine, m_NoCheck = Setting.NoCheckVersion, m_CloseGuide = Setting.CloseGuide;
        /// <summary>
        /// These are read when the test object is built, before the test changes them, and written
        /// back in Dispose.
        /// </summary>
        readonly string m_ServerId = Setting.ServerId, m_Version = Setting.ClientVersion;
        readonly int m_Port = Setting.ServerPort;

        protected EngineTest()
        {
            EngineLoop.Reset();
            // A GUID in the name keeps two runs, or a folder left over from an earlier run, from
            // ever sharing saves.
            m_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
            Application.persistentDataPath = m_Dir;
            Application.streamingAssetsPath = RepoStreamingAssets();
            // This is removed in Dispose; a handler left behind would keep adding to an earlier
            // test's list.
            Debug.logged += OnSend;
        }

        void OnSend(string text, LogType type)
        {
            const string Send = "<color=green>Send : SprotoType.";
            // For example, "<color=green>Send : SprotoType.PvpMatch+request</color>" is recorded
            // as "PvpMatch+request".
            if (text.StartsWith(Send)) m_Sent.Add(text.Substring(Send.Length, text.IndexOf("</color>") - Send.Length));
        }

        public static string RepoStreamingAssets()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // This walks up from the test binary's folder, so any depth of build output finds the
            // repository's StreamingAssets.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "StreamingAssets", ResManager.ConfigFileName)))
            {
                dir = dir.Parent;
            }
            Assert.True(dir != null, "StreamingAssets not found above " + AppContext.BaseDirectory);
            return Path.Combine(dir.FullName, "StreamingAssets");
        }

        // The launch screen's start as the Player runs it: Offline (offline only) and Local config ticked, Guide (on at
        // first) unticked unless asked, Start pressed, then frames until the game has loaded
        protected static void StartAsThePlayer(bool offline, Player.Commands commands = null, bool guide = false)
        {
            Player.Scenes.Register();
            SceneManager.LoadScene("launch");
            EngineLoop.Step(Player.Scenes.FrameTime());
            commands = commands ?? new Player.Commands(TextWriter.Null);
            // The guide toggle starts on, so one click turns the guide off.
            if (!guide) commands.Run("click Launch/GuideToggle");
            Player.Scenes.PressStart(commands, offline);
            UntilLoaded(offline);
        }

        // frames until the loading is over and its panel closed (a start, or a restart in place); online the frames
        // leave the socket its time
        protected static void UntilLoaded(bool offline = true)
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            // Both the Finished stage and a closed loading panel are needed. The 20-second cap
            // turns a stuck load into a failed assert instead of a hang.
            while ((LoadingController.m_current_stage != LoadingStage.Finished || Player.Commands.Find("UIRoot/UIpanel/Loading") != null)
                && clock.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.Step(Player.Scenes.FrameTime());
                // The 1 ms sleep gives the socket real time between frames.
                if (!offline) Thread.Sleep(1);
            }
            Assert.Equal(LoadingStage.Finished, LoadingController.m_current_stage);
            Assert.Empty(EngineLoop.exceptions);
        }

        protected static void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineLoop.Step(Player.Scenes.FrameTime());
        }

        protected static T Panel<T>(UIPanel panel) where T : UIController
        {
            return UIManager.GetUI<T>(panel);
        }

        public virtual void Dispose()
        {
            Debug.logged -= OnSend;
            Setting.OffLine = m_OffLine;
            Setting.NoCheckVersion = m_NoCheck;
            Setting.CloseGuide = m_CloseGuide;
            Setting.ServerId = m_ServerId;
            Setting.ClientVersion = m_Version;
            Setting.ServerPort = m_Port;
            // The stage is static and would otherwise carry over into the next test.
            LoadingController.m_current_stage = LoadingStage.Begin;   // as a new process has it
            EngineLoop.Reset();
            // A folder that cannot be deleted is left behind rather than failing the test.
            try { Directory.Delete(m_Dir, true); } catch (IOException) { }
        }
    }
}
