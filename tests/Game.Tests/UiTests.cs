// UI through the game's own code: the launch screens (LaunchController: server dropdown, version input, toggles,
// Start button; LaunchIdController, whose Start wires its buttons), clicked as a pointer does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // the engine stand-in is static: tests that step it run one at a time
    [Collection("Engine")]
    public class UiTests : EngineTest
    {
        bool m_MainLoaded;

        public UiTests()
        {
            // Registered before any test, so a load of main only sets the flag instead of building
            // the scene.
            SceneManager.RegisterScene("main", () => { m_MainLoaded = true; });
        }

        // The launch_id scene as the Player would build it: an EventSystem and the controller, whose serialized
        // fields (input, tips, buttons) the engine stand-in fills; one frame runs Awake and Start.
        LaunchIdController OpenLaunchId()
        {
            LaunchIdController controller = null;
            SceneManager.RegisterScene("launch_id", () =>
            {
                // Click needs EventSystem.current to build its pointer data.
                new GameObject("EventSystem").AddComponent<EventSystem>();
                controller = new GameObject("LaunchId").AddComponent<LaunchIdController>();
            });
            SceneManager.LoadScene("launch_id");
            EngineLoop.Step(0.02f);
            Assert.NotNull(controller);
            return controller;
        }

        // A click as the pointer gives it: down (selects the control), up, click.
        static void Click(Selectable control)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            // Pointer-down is what selects the control, which a test checks through
            // currentSelectedGameObject. The click then fires onClick.
            ExecuteEvents.Execute(control.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(control.gameObject, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(control.gameObject, data, ExecuteEvents.pointerClickHandler);
        }

        // The launch scene as the Player would build it, with the server list of the dropdown (filled in the editor in
        // the real scene); the other fields are filled by the engine stand-in. One frame runs Awake and Start.
        LaunchController OpenLaunch()
        {
            LaunchController controller = null;
            SceneManager.RegisterScene("launch", () =>
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                GameObject go = new GameObject("Launch");
                controller = go.AddComponent<LaunchController>();
                Dropdown servers = new GameObject("IPInput").AddComponent<Dropdown>();
                servers.transform.SetParent(go.transform, false);
                servers.AddOptions(new List<string> { "203.0.113.10 Official", "127.0.0.1 This machine" });
                // Assigned before the frame that runs Awake and Start, which read the server list.
                controller.IPInput = servers;
            });
            SceneManager.LoadScene("launch");
            EngineLoop.Step(0.02f);
            Assert.NotNull(controller);
            return controller;
        }

        [Fact]
        public void LaunchStartTakesTheChosenServerVersionAndTogglesThenLoadsMain()
        {
            // The saved index 1 is restored as the dropdown's value.
            PlayerPrefs.SetInt("ip", 1);
            LaunchController c = OpenLaunch();
            Assert.Equal(1, c.IPInput.value);
            Assert.Equal(Setting.ClientVersion, c.VersionInput.text);

            // A version typed after Start replaces the one shown and is saved on Start.
            c.VersionInput.text = "9.9.9.9";
            Click(c.OfflineToggle);
            Click(c.LocalConfigToggle);
            Click(c.StartButton);

            // The server id is the option text up to its first space.
            Assert.Equal("127.0.0.1", Setting.ServerId);
            Assert.Equal("9.9.9.9", Setting.ClientVersion);
            Assert.True(Setting.OffLine);
            Assert.True(Setting.NoCheckVersion);
            Assert.True(Setting.CloseGuide);
            Assert.Equal(1, PlayerPrefs.GetInt("ip", 0));
            Assert.Equal("9.9.9.9", PlayerPrefs.GetString("version", ""));
            // The button is hidden once pressed.
            Assert.False(c.StartButton.gameObject.activeSelf);
            // Loading main and unloading launch take more than one frame.
            EngineLoop.Step(0.02f);
            EngineLoop.Step(0.02f);
            EngineLoop.Step(0.02f);
            Assert.True(m_MainLoaded);
            Assert.False(SceneManager.GetSceneByName("launch").isLoaded);
            Assert.Empty(EngineLoop.exceptions);
        }

        [Fact]
        public void LaunchKeepsASavedVersionOnlyWhenItIsNotOlderThanTheClient()
        {
            PlayerPrefs.SetString("version", "0.0.0.1");
            // A saved version older than the client is replaced by the client's own.
            Assert.Equal(Setting.ClientVersion, OpenLaunch().VersionInput.text);
            // Reset between the two launches, so the second builds a new scene and reads the new
            // saved version.
            EngineLoop.Reset();
            PlayerPrefs.SetString("version", "99.0.0.0");
            Assert.Equal("99.0.0.0", OpenLaunch().VersionInput.text);
        }

        string AccountFile { get { return Path.Combine(m_Dir, "AccountInfo.data"); } }

        [Fact]
        public void LevelButtonSavesThatAccountAndLoadsMain()
        {
            LaunchIdController c = OpenLaunchId();

            Click(c.m_button_intermediate);

            // The account is written as the table's text form with the controller's fixed check
            // string.
            Assert.Equal("{UserId=2,CheckString='auditcheckstring'}", File.ReadAllText(AccountFile));
            // Selected by the pointer-down of the click.
            Assert.Same(c.m_button_intermediate.gameObject, EventSystem.current.currentSelectedGameObject);
            EngineLoop.Step(0.02f);
            EngineLoop.Step(0.02f);
            Assert.True(m_MainLoaded);
            EngineLoop.Step(0.02f);
            Assert.False(SceneManager.GetSceneByName("launch_id").isLoaded);
            Assert.Empty(EngineLoop.exceptions);
        }

        [Fact]
        public void EnterTakesTheTypedIdTrimmed()
        {
            LaunchIdController c = OpenLaunchId();
            // Spaces on both sides must be trimmed before the number is parsed.
            c.m_input.text = " 1234 ";

            Click(c.m_button_enter);

            Assert.Equal("{UserId=1234,CheckString='auditcheckstring'}", File.ReadAllText(AccountFile));
        }

        [Fact]
        public void EnterWithoutANumberAsksForOneAndStays()
        {
            LaunchIdController c = OpenLaunchId();
            c.m_input.text = "abc";

            Click(c.m_button_enter);
            EngineLoop.Step(0.02f);
            EngineLoop.Step(0.02f);

            Assert.Equal("输入有误,请输入数字!", c.m_text_tips.text);
            // Nothing is saved and main is not loaded while the input is not a number.
            Assert.False(File.Exists(AccountFile));
            Assert.False(m_MainLoaded);
        }

        [Fact]
        public void ButtonOnAnInactivePanelDoesNothing()
        {
            LaunchIdController c = OpenLaunchId();
            // Unity sends no pointer events to handlers on an inactive object, so the click
            // reaches no button.
            c.gameObject.SetActive(false);

            Click(c.m_button_basic);

            Assert.False(File.Exists(AccountFile));
        }
    }
}
