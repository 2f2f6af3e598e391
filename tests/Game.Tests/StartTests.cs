// The start as the Player runs it: its scenes, the launch screen's Offline and Local-config toggles
// and Start clicked, frames stepped until the game's loading has finished; then Main's buttons, clicked as typed.
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class StartTests : EngineTest
    {
        readonly List<string> m_Errors = new List<string>();

        public StartTests()
        {
            // The event is static and outlives the test, so it is added here and removed in
            // Dispose.
            Debug.logged += OnLog;
        }

        void OnLog(string text, LogType type)
        {
            // Errors, asserts and exceptions are collected; logs and warnings are allowed.
            if (type != LogType.Log && type != LogType.Warning) m_Errors.Add(text);
        }

        public override void Dispose()
        {
            Debug.logged -= OnLog;
            base.Dispose();
        }

        [Fact]
        public void TheOfflineStartReachesTheMainScreenWhoseButtonsOpenTheirPanels()
        {
            StringWriter output = new StringWriter();
            Commands commands = new Commands(output);
            StartAsThePlayer(true, commands);

            Assert.Equal(LoadingStage.Finished, LoadingController.m_current_stage);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
            Assert.False(UIManager.GetUI(UIPanel.Loading).gameObject.activeSelf);

            commands.Run("click UIRoot/UIpanel/Main/m_button_setting");
            Assert.True(UIManager.GetUI(UIPanel.Setting).gameObject.activeSelf);
            commands.Run("show");
            // \r is removed so the match also holds with Windows line endings.
            Assert.Contains("UIRoot/UIpanel/Main\n  text   m_text_name: " + PlayerSystem.Instance.m_player.m_name, output.ToString().Replace("\r", ""));
            Assert.Empty(EngineLoop.exceptions);
            Assert.Empty(m_Errors);
        }
    }
}
