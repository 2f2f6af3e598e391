// The engine stand-in (objects, clock, scenes, persistent folder, PlayerPrefs) and the game's singletons are static:
// tests that touch them must not run at the same time, so the test collections run one after another.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts on a clean engine with its own empty persistent folder, as a fresh install would.
    public abstract class EngineTest : IDisposable
    {
        protected readonly string m_Dir;

        protected EngineTest()
        {
            EngineLoop.Reset();
            m_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
            Application.persistentDataPath = m_Dir;
            Application.streamingAssetsPath = RepoStreamingAssets();
        }

        public static string RepoStreamingAssets()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "StreamingAssets", ResManager.ConfigFileName)))
            {
                dir = dir.Parent;
            }
            Assert.True(dir != null, "StreamingAssets not found above " + AppContext.BaseDirectory);
            return Path.Combine(dir.FullName, "StreamingAssets");
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(m_Dir, true); } catch (IOException) { }
        }
    }
}
