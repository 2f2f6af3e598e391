// UI through the game's own code: the account-id launch screen (LaunchIdController), whose Start wires its buttons.
using System;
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
    public class UiTests : IDisposable
    {
        readonly string m_Dir;
        bool m_MainLoaded;

        public UiTests()
        {
            EngineLoop.Reset();
            m_Dir = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
            Application.persistentDataPath = m_Dir;
            SceneManager.RegisterScene("main", () => { m_MainLoaded = true; });
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(m_Dir, true); } catch (IOException) { }
        }

        // The launch_id scene as the Player would build it: an EventSystem and the controller, whose serialized
        // fields (input, tips, buttons) the engine stand-in fills; one frame runs Awake and Start.
        LaunchIdController OpenLaunchId()
        {
            LaunchIdController controller = null;
            SceneManager.RegisterScene("launch_id", () =>
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                controller = new GameObject("LaunchId").AddComponent<LaunchIdController>();
            });
            SceneManager.LoadScene("launch_id");
            EngineLoop.Step(0.02f);
            Assert.NotNull(controller);
            return controller;
        }

        // A click as the pointer gives it: down (selects the button), up, click.
        static void Click(Button button)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerClickHandler);
        }

        string AccountFile { get { return Path.Combine(m_Dir, "AccountInfo.data"); } }

        [Fact]
        public void LevelButtonSavesThatAccountAndLoadsMain()
        {
            LaunchIdController c = OpenLaunchId();

            Click(c.m_button_intermediate);

            Assert.Equal("{UserId=2,CheckString='auditcheckstring'}", File.ReadAllText(AccountFile));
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
            Assert.False(File.Exists(AccountFile));
            Assert.False(m_MainLoaded);
        }

        [Fact]
        public void ButtonOnAnInactivePanelDoesNothing()
        {
            LaunchIdController c = OpenLaunchId();
            c.gameObject.SetActive(false);

            Click(c.m_button_basic);

            Assert.False(File.Exists(AccountFile));
        }
    }
}
