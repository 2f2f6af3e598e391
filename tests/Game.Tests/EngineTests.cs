// The engine stand-in through the game's own code: time passing for mail expiry, a serialized prefab cloned and
// destroyed at the end of the frame, a guide highlight copied over a scene's hidden button, overlays switched with their OnEnable/OnDisable, and animation events by message.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Engine state is static; with parallelization off for the assembly, these tests run one at a
    /// time like the config tests.
    /// </summary>
    [Collection("Engine")]
    public class EngineTests : EngineTest
    {
        readonly List<string> m_Log = new List<string>();

        public EngineTests()
        {
            // This is subscribed after the base constructor and removed in Dispose before the base
            // cleans up.
            Debug.logged += OnLogged;
        }

        public override void Dispose()
        {
            Debug.logged -= OnLogged;
            base.Dispose();
        }

        void OnLogged(string text, LogType type) { m_Log.Add(text); }

        // J-mail: a mail expires when the game clock (server time + real time since start) reaches its expiry.
        [Fact]
        public void MailExpiresWhenItsTimeHasPassed()
        {
            // The expiry is 5 s after the time set below.
            EngineLoop.Run(1f, 0.05f);
            GameTime.GameSystemTime = 1700000000;
            MailSave mail = new MailSave();
            mail.expirets = 1700000005;

            EngineLoop.Run(3.5f, 0.05f);
            // After 3.5 s the clock is still short of the expiry.
            Assert.False(mail.IsExpire());

            Time.timeScale = 0f;   // a paused game does not stop real time
            EngineLoop.Run(3f, 0.05f);
            // Another 3 s takes the clock past the expiry, even though timeScale is 0.
            Assert.True(mail.IsExpire());
        }

        // The level-up item is a serialized template (filled with placeholders as a scene would be) that the player-exp
        // panel clones: the clone's fields point into the clone, and OnPlayEnd removes it at the end of the frame.
        [Fact]
        public void ClonedLevelUpItemShowsItsOwnLevelAndGoesAtTheEndOfTheFrame()
        {
            GameObject prefab = Resources.Load<GameObject>("UI/ShowPlayerExp/LevelUp");
            ShowPlayerExpLevelUp template = prefab.GetComponent<ShowPlayerExpLevelUp>();
            Assert.NotNull(template.m_text_level);
            GameObject panel = new GameObject("ShowPlayerExp");

            ShowPlayerExpLevelUp item = UnityEngine.Object.Instantiate(template, panel.transform);
            item.Init(7, false);

            Assert.Same(item.transform, item.m_text_level.transform.parent);
            Assert.Equal("7", item.m_text_level.text);
            // Instantiate copies the template, so the template keeps its own text.
            Assert.NotEqual("7", template.m_text_level.text);
            Assert.False(item.m_obj_add_worker.activeSelf);
            Assert.True(template.m_obj_add_worker.activeSelf);
            Assert.Equal(1, panel.transform.childCount);

            item.OnPlayEnd();
            // Destroy is deferred, so the item is still alive until the frame ends.
            Assert.True(item != null);
            EngineLoop.Step(0.02f);

            // After the frame, the item compares equal to null through the engine's overloaded ==
            // operator, and so does its child text.
            Assert.True(item == null);
            Assert.True(item.m_text_level == null);
            Assert.Equal(0, panel.transform.childCount);
            // Destroying the clone leaves the template untouched.
            Assert.True(template != null);
        }

        // The guide's highlight in a scene built as the Player would: the light is a serialized field that the scene
        // leaves to a placeholder, hidden in Awake; the target is found by path even while hidden, copied over with a
        // copy of the light at its place and size, and the copies go when the highlight is turned off.
        [Fact]
        public void GuideHighLightCopiesAHiddenTargetUnderALightAndRemovesThem()
        {
            GameObject button = null;
            SceneManager.RegisterScene("guide", () =>
            {
                GameObject root = new GameObject("UIRoot");
                root.AddComponent<RectTransform>();
                GameObject main = new GameObject("Main");
                main.AddComponent<RectTransform>();
                main.transform.SetParent(root.transform, false);
                main.transform.localPosition = new Vector3(100f, 0f, 0f);
                button = new GameObject("StartButton");
                RectTransform rt = button.AddComponent<RectTransform>();
                rt.SetParent(main.transform, false);
                rt.localPosition = new Vector3(30f, -40f, 0f);
                rt.sizeDelta = new Vector2(120f, 50f);
                // Main is hidden so that the target has to be found under an inactive parent.
                main.SetActive(false);
                GameObject guide = new GameObject("GuideHighLight");
                guide.AddComponent<RectTransform>();
                guide.transform.SetParent(root.transform, false);
                guide.AddComponent<GuideHighLight>();
            });
            SceneManager.LoadScene("guide", LoadSceneMode.Additive);
            // One frame runs Awake, which fills the light placeholder and hides it.
            EngineLoop.Step(0.02f);
            GuideHighLight guideLight = GuideHighLight.Ins;
            Assert.NotNull(guideLight);
            Assert.Equal("m_obj_light", guideLight.m_obj_light.name);
            Assert.False(guideLight.m_obj_light.activeSelf);

            // The empty second path is passed alongside the real one.
            guideLight.HighLightOn(new string[] { "UIRoot/Main/StartButton", "" });

            Assert.Equal(2, guideLight.transform.childCount);
            Transform copy = guideLight.transform.GetChild(1);
            Assert.Equal("m_obj_light(Clone)", copy.name);
            Assert.True(copy.gameObject.activeInHierarchy);
            Assert.Equal(new Vector2(120f, 50f), ((RectTransform)copy).sizeDelta);
            // The copy sits at the button's world position: main's 100 + the button's 30 gives x
            // 130, and y is the button's -40.
            Assert.Equal(new Vector3(130f, -40f, 0f), copy.position);
            Transform target = copy.GetChild(0);
            Assert.Equal("StartButton(Clone)", target.name);
            Assert.Equal(button.transform.position, target.position);
            // Only the copy is shown; the original button stays hidden.
            Assert.False(button.activeInHierarchy);

            guideLight.HighLightOff();
            EngineLoop.Step(0.02f);

            Assert.False(guideLight.gameObject.activeSelf);
            Assert.True(copy == null);
            // Only the hidden light template remains as a child after the highlight is turned off.
            Assert.Equal(1, guideLight.transform.childCount);
            Assert.True(button != null);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Overlays are shown by the last letter of their names whatever their order; hidden ones get OnDisable.
        [Fact]
        public void OverlayShownByNameOrderAndOthersDisabled()
        {
            GameObject root = new GameObject("Overlays");
            // The overlays are added out of name order on purpose.
            foreach (string n in new string[] { "overlay_2", "overlay_0", "overlay_1" })
            {
                GameObject child = new GameObject(n);
                child.transform.SetParent(root.transform);
                child.AddComponent<CheckEnable>();
            }
            // CheckEnable logs as soon as it is added to an active object.
            Assert.Contains("overlay_0 enable!!", m_Log);
            SortNodeByName sorter = root.AddComponent<SortNodeByName>();
            m_Log.Clear();

            sorter.SetOverlay(1);

            Assert.True(root.transform.Find("overlay_1").gameObject.activeInHierarchy);
            // GameObject.Find skips inactive objects, so only the shown overlay is found.
            Assert.Null(GameObject.Find("Overlays/overlay_0"));
            Assert.NotNull(GameObject.Find("Overlays/overlay_1"));
            Assert.Null(GameObject.Find("overlay_2"));
            // OnDisable runs in name order, 0 before 2.
            Assert.Equal(new string[] { "overlay_0 disable!!", "overlay_2 disable!!" }, m_Log.ToArray());

            m_Log.Clear();
            sorter.SetOverlay(0);
            Assert.Equal(new string[] { "overlay_0 enable!!", "overlay_1 disable!!" }, m_Log.ToArray());
        }

        // The scene-switch curtain (a scene object, so its Animator is a blank placeholder) waits for the animation's
        // events, which come as messages; the Out event hides it and calls back once.
        [Fact]
        public void SwitchSceneCurtainCallsBackOnItsAnimationEvents()
        {
            GameObject curtain = new GameObject("SwitchScene");
            Placeholders.Mark(curtain);
            curtain.SetActive(false);
            SwitchSceneController ctrl = curtain.AddComponent<SwitchSceneController>();
            int ins = 0, outs = 0;

            ctrl.PlayIn(() => ins++);
            Animator animator = curtain.GetComponent<Animator>();
            Assert.True(curtain.activeSelf);
            Assert.Contains("In", animator.m_Triggers);
            Assert.Equal(0, ins);
            curtain.SendMessage("OnFinishIn");
            // A second OnFinishIn must not call back again.
            curtain.SendMessage("OnFinishIn");
            Assert.Equal(1, ins);

            ctrl.PlayOut(() => outs++);
            // BroadcastMessage also reaches the curtain's own components.
            curtain.BroadcastMessage("OnFinishOut");
            Assert.False(curtain.activeSelf);
            Assert.Equal(1, outs);
            Assert.Empty(EngineLoop.exceptions);
        }

        // The invite code's copy button goes through Android's clipboard plug-in; with no Java here it does nothing
        // rather than fail.
        [Fact]
        public void CopyingTextWithoutAndroidDoesNothing()
        {
            // The test passes as long as no exception is thrown.
            XCopyStr.CopyText("INV-1234");
        }
    }
}
