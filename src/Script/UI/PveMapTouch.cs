/*
 * Drives the PVE world-map camera from EasyTouch gestures. The map switches between an overview
 * (m_current_big_level 0) and a zoomed view of one of five big levels. In the overview, a tap on a
 * BigMap collider zooms in, and swipes pan within a small range before springing back. When
 * zoomed, swipes pan slowly and can cross into a neighbouring big level, while pinching in or
 * double-tapping zooms back out. Camera moves are DOTween tweens guarded by m_playing_map. The
 * separate "gotoheaven"/"backtoworld" animations are guarded by m_playing_hero and end through the
 * AnimationEventReceiver callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class PveMapTouch : MonoBehaviour
{
    //相机
    public Camera m_camera;

    /// <summary>
    /// 0 means the overview; 1 to 5 is the big level currently zoomed into. Swipe, pinch, tap and
    /// double-tap all branch on it.
    /// </summary>
    int m_current_big_level;
    public Animation m_animation;//地图的动画脚本，用于移到苍穹之上

    public Transform m_camera_position;
    public Transform m_camera_origin;
    public AnimationEventReceiver m_receiver;

    public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration m_camera_effect;


    /// <summary>
    /// While set, taps and double-taps are ignored; swipes and pinches are not affected.
    /// </summary>
    bool m_lock_cp;//锁定地图。
    [HideInInspector]
    public bool m_playing_hero;
    Dictionary<int, Transform> m_centers = new Dictionary<int, Transform>();
    Action on_play_finish;

    int m_nearly_camera_field = 11;
    int m_faraway_camera_field = 45;

    float m_faraway_slide_x = 3;
    float m_faraway_slide_y = 3;

    float m_camera_move_speed = 1;
    float m_camera_enter_big_speed = 0.3f;//进入某个摄像机的速度
    float m_camera_enter_another_big_speed = 1; //进入另一个摄像机的速度

    /// <summary>
    /// SetMovable clears this to stop swipe panning, pinch zoom-out and double-tap zoom-out.
    /// </summary>
    bool m_movable = true;
    [HideInInspector]
    public bool m_playing_map;

    void Awake()
    {
        if (m_camera == null)
            m_camera = transform.FindChild("cameraposition/camerapoint/Camera").GetComponent<Camera>();
        if (m_animation == null)
            m_animation = transform.FindChild("world").GetComponent<Animation>();
        if (m_camera_position == null)
            m_camera_position = transform.FindChild("cameraposition");
        if (m_camera_origin == null)
            m_camera_origin = transform.FindChild("000");
        if (m_receiver == null)
            m_receiver = transform.FindChild("world").GetComponent<AnimationEventReceiver>();

        if (m_camera_effect == null)
            m_camera_effect = m_camera.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();

        // The receiver's end-of-animation callback is what clears m_playing_hero, so ToHero and
        // BackHero depend on this hookup.
        m_receiver.on_play_end = OnReceiverPlayEnd;

        // Land centres are keyed 1 to 5 by the digit in their child names, which match the
        // big-level numbers GetLandCenter is asked for.
        for (int i = 1; i <= 5; i++)
        {
            m_centers.Add(i, transform.FindChild("world/world/am/Rotate/LandCenter" + i));
        }
    }

    public void SetMovable(bool value)
    {
        m_movable = value;
    }

    public void LockMap(bool value)
    {
        m_lock_cp = value;
    }

    public Transform GetLandCenter(int big_level)
    {
        if (m_centers.ContainsKey(big_level))
        { 
            return m_centers[big_level];
        }
        return null;
    }

    /// <summary>
    /// A request made while either animation is still playing is dropped, and its callback is never
    /// run.
    /// </summary>
    public void ToHero(Action on_finish)
    {
        if (!m_playing_hero)
        {
            m_playing_hero = true;
            on_play_finish = on_finish; 
            m_animation.Play("gotoheaven"); 
        }
    }

    public void BackHero(Action on_finish)
    {
        if (!m_playing_hero)
        {
            m_playing_hero = true;
            on_play_finish = on_finish;
            m_animation.Play("backtoworld");
        }
    }


    /// <summary>
    /// Only the last stored callback runs, and it stays stored after it is called.
    /// </summary>
    void OnReceiverPlayEnd()
    {
        m_playing_hero = false;
        if (on_play_finish != null)
        {
            on_play_finish();
        }
    }

    public void EnterBigLevel(int big_level)
    {
        // Integer division gives the highest big level that may be entered; a target level of 305
        // gives 3, so big levels 4 and 5 only show the tip.
        if (big_level > PveSystem.Instance.GetTartgetLevel() / 100)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Pass"));
            return;
        }

        if (!ResManager.Config._check_point_big_level.ContainsKey(big_level))
            return; 
        if (m_playing_map)
            return;
        StartCoroutine(IEnterBigLevel(big_level));
    }

    System.Collections.IEnumerator IEnterBigLevel(int big_level)
    {
        // This flag blocks other map transitions and swipes for the 0.3 s the tweens run; it is
        // cleared after the matching wait at the end.
        m_playing_map = true;
        m_camera_effect.intensity = 0.3f;
        m_camera_effect.blur = 0.5f;
        m_camera_effect.blurSpread = 1;
        m_camera_effect.chromaticAberration = 5;

        //计算目标镜头位置
        Vector3 target_pos = PveSystem.Instance.GetIconByEnterTargetPosition(big_level);
        //归位点位置 和 视图为0
        m_camera_position.position = m_camera_origin.position;
        // The camera rig is snapped to the origin and the camera to its local zero before
        // tweening. Each zoom-in therefore starts from the same spot whatever panning happened
        // before.
        m_camera.transform.localPosition = Vector3.zero;

        //相机点归为
        m_camera_position.transform.DOMove(target_pos, m_camera_enter_big_speed);
        //相机widow参数最近视野
        DOTween.To(
       () =>
       {
           return m_camera.fieldOfView;
       },
       v =>
       {
           m_camera.fieldOfView = v;
       }, m_nearly_camera_field, m_camera_enter_big_speed);
        UIManager.GetUI<MainController>(UIPanel.Main).HiddenButtons(2, big_level);
        PveSystem.Instance.BinkBigIcon(big_level);
        m_current_big_level = big_level;
        // The wait matches the tween duration, so m_playing_map clears right as the move and
        // field-of-view tweens finish.
        yield return new WaitForSeconds(m_camera_enter_big_speed);
        m_playing_map = false;
    }

    public void QuitBigLevel()
    {
        if (m_playing_map)
            return;
        StartCoroutine(IQuitBigLevel());
    }


    /// <summary>
    /// This does not set m_playing_map. StartCoroutine runs it up to its first yield at once,
    /// though, so m_current_big_level is already 0 when QuitBigLevel returns, and later pinch
    /// frames skip it.
    /// </summary>
    IEnumerator IQuitBigLevel()
    {
        m_camera_effect.intensity = 0.3f;
        m_camera_effect.blur = 0;
        m_camera_effect.blurSpread = 0;
        m_camera_effect.chromaticAberration = -6.6f;

        //恢复到全局视图
        m_camera.transform.localPosition = Vector3.zero;

        m_camera_position.transform.DOMove(m_camera_origin.position, m_camera_enter_big_speed);

        DOTween.To(
           () =>
           {
               return m_camera.fieldOfView;
           },
           v =>
           {
               m_camera.fieldOfView = v;
           }, m_faraway_camera_field, m_camera_enter_big_speed);

        UIManager.GetUI<MainController>(UIPanel.Main).ShowButtons(2,m_current_big_level);
        // Swipes switch to overview panning as soon as this is reset, even while the zoom-out
        // tweens are still running.
        m_current_big_level = 0;
        yield return new WaitForSeconds(m_camera_enter_big_speed);
    }

    /// <summary>
    /// Checks the same conditions as EnterBigLevel but returns false when the move is refused, so
    /// the swipe code can fall back to re-entering the current big level.
    /// </summary>
    bool EnterAnotherBigLevel(int big_level)
    {
        if (big_level > PveSystem.Instance.GetTartgetLevel() / 100)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Pass"));
            return false;
        }
        if (!ResManager.Config._check_point_big_level.ContainsKey(big_level))
            return false;
        if (m_playing_map)
            return false;
        StartCoroutine(IEnterAnotherBigLevel(big_level));
        return true;
    }

    IEnumerator IEnterAnotherBigLevel(int big_level)
    {
        m_playing_map = true;
        // Re-entering the current big level only slides the camera back to the rig centre. Any
        // other big level also moves the rig and swaps the big and small maps shown in the main
        // UI.
        if (m_current_big_level == big_level)
        {
            m_camera.transform.DOLocalMove(Vector3.zero, m_camera_enter_another_big_speed);
        }
        else
        {
            Vector3 target_pos = PveSystem.Instance.GetIconByEnterTargetPosition(big_level);
            m_camera.transform.DOLocalMove(Vector3.zero, m_camera_enter_another_big_speed);
            m_camera_position.transform.DOMove(target_pos, m_camera_enter_another_big_speed);
            UIManager.GetUI<MainController>(UIPanel.Main).ShowBigMap(m_current_big_level);
            UIManager.GetUI<MainController>(UIPanel.Main).ShowSmallMap(big_level);
        }
        PveSystem.Instance.BinkBigIcon(big_level);
        m_current_big_level = big_level;
        yield return new WaitForSeconds(m_camera_enter_another_big_speed);
        m_playing_map = false;
    }

    void On_Swipe(Gesture gesture)
    {
        if (!m_movable)
            return;
        if (m_playing_map)
            return;
        if (m_current_big_level == 0)
        {
            // Overview panning moves the camera on X and Z by finger delta times speed times frame
            // time, then clamps it.
            float speed = m_camera_move_speed;
            Vector3 o = new Vector3(gesture.deltaPosition.x * speed * Time.deltaTime, 0,
                (-gesture.deltaPosition.y) * speed * Time.deltaTime);
            m_camera.transform.localPosition += o;
            // The ±3 limits for X and Z go to Common.NewPositionInRange, and its result becomes
            // the new X/Z while Y is left unchanged.
            Vector2 pos = Common.NewPositionInRange(
                new Vector2(m_camera.transform.localPosition.x, m_camera.transform.localPosition.z),
                new Vector2(m_faraway_slide_x, -m_faraway_slide_x),
                new Vector2(m_faraway_slide_y, -m_faraway_slide_y));
            m_camera.transform.localPosition = new Vector3(pos.x, m_camera.transform.localPosition.y, pos.y);
        }
        else
        {
            Vector3 last = m_camera.transform.localPosition;
            // Zoomed panning uses speed 1 / 2 / 5 = 0.1, one tenth of the overview speed.
            float speed = m_camera_move_speed/2;//近距离的移动速度和远距离有些不同
            speed = speed / 5;
            Vector3 o = new Vector3(gesture.deltaPosition.x*speed*Time.deltaTime,0, (-gesture.deltaPosition.y)*speed*Time.deltaTime);
            m_camera.transform.localPosition += o;

            Ray ray = m_camera.ScreenPointToRay(new Vector3(Screen.width/2f, Screen.height/2f, 0));
            var hits = Physics.RaycastAll(ray, 100, LayerMask.GetMask("BigMap"));

            int need_replace_big_level = 0;//需要替换的地图层级
            foreach (var hit in hits)
            {
                // The big level is the last character of the collider's name, so "Land3" gives 3;
                // only single-digit levels can be read this way. With several hits, the last one
                // that differs from the current level wins.
                int big_level = Int32.Parse(hit.collider.gameObject.name.Substring(hit.collider.gameObject.name.Length-1,1));
                if (m_current_big_level != big_level)
                {
                    need_replace_big_level = big_level;
                }
            }
            // If the screen centre no longer sees any BigMap collider, the move is undone, so the
            // view cannot be dragged off the map.
            if (hits.Length == 0)
            { 
                m_camera.transform.localPosition = last;
            }
            else if (need_replace_big_level > 0)
            {
                // If entering the neighbour is refused, for example because it is locked,
                // re-entering the current big level recentres the camera instead.
                if (!EnterAnotherBigLevel(need_replace_big_level))
                {
                    EnterAnotherBigLevel(m_current_big_level);
                }
            }
        }
    }

    void On_SwipeEnd(Gesture gesture)
    {
        if (m_current_big_level == 0)
        {
            // In the overview, letting go after a swipe springs the camera back to centre over 0.6
            // s.
            m_camera.transform.DOLocalMove(Vector3.zero, m_camera_enter_big_speed*2);
        }
    }

    /// <summary>
    /// This is subscribed to EasyTouch.On_Pinch, so it runs on every pinch update and not only at
    /// the end. Any negative delta while zoomed starts the zoom-out.
    /// </summary>
    void On_PinchEnd(Gesture gesutre)
    {
        if(!m_movable)
            return;
        if (m_current_big_level != 0)
        {
            if (gesutre.deltaPinch < 0) //缩小
            {
                QuitBigLevel();
            }
        }
    }

    void On_SimpleTap(Gesture gesture)
    {
        if (m_lock_cp || m_playing_hero)
            return;
        // The tap ray uses Input.mousePosition rather than the gesture position.
        Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
        if (m_current_big_level == 0)
        {
            var hits = Physics.RaycastAll(ray, 100, LayerMask.GetMask("BigMap"));
            // In the overview a tap counts only when it hits exactly one BigMap collider;
            // overlapping hits are ignored.
            if (hits.Length == 1)
            {
                int big_level = Int32.Parse(hits[0].collider.gameObject.name.Substring(hits[0].collider.gameObject.name.Length - 1, 1));
                EnterBigLevel(big_level);
            }
        }
        else
        {
            RaycastHit t_hit;
            if (Physics.Raycast(ray, out t_hit, 100, LayerMask.GetMask("PveIcon")))
            {
                // The CheckPointIcon component sits two levels above the PveIcon collider in the
                // hierarchy.
                t_hit.collider.gameObject.transform.parent.parent.GetComponent<CheckPointIcon>().Onclick();
            }
        }
    }

    void On_DoubleTap(Gesture gesture)
    {
        if(m_lock_cp || !m_movable)
            return;
        if (m_current_big_level != 0)
        {
             QuitBigLevel();
        }
    }

    /// <summary>
    /// Handlers are attached on enable and removed on disable, so a disabled map reacts to no
    /// gestures.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
        EasyTouch.On_Pinch += On_PinchEnd;
        EasyTouch.On_SimpleTap += On_SimpleTap;
        EasyTouch.On_DoubleTap += On_DoubleTap;
    }

    void OnDisable()
    {
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
        EasyTouch.On_Pinch -= On_PinchEnd;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.On_DoubleTap -= On_DoubleTap;
    }
}
