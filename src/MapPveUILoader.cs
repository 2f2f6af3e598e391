/*
 * Builds map scenes that are drawn by a dedicated camera. PvE maps requested through LoadMap are
 * queued in three parallel lists and built one at a time by a coroutine. LoadPvpMap builds two
 * maps under one root and runs outside that queue. Each build fetches map info from UIManager,
 * generates geometry under a new "MapGameObject" root, wraps it in a "RoateRoot" node and hands
 * that node to a PveMapUITouch. m_map_name and m_obj_rotate let a repeated request for the current
 * map reuse the built scene, and ClearMap only hides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MapPveUILoader : MonoBehaviour
{
    public Camera m_camera_map;     // 地图绘制专用摄像机

    /// <summary>
    /// Name of the most recently requested map. It is set before the build finishes and is compared
    /// in LoadOneMap to decide whether the scene can be reused.
    /// </summary>
    private string m_map_name = string.Empty;
    /// <summary>
    /// Pending requests are kept in parallel with m_touchs and m_finishs. Index 0 is the request
    /// being built, and it stays queued until its build completes.
    /// </summary>
    private List<string> m_map_names = new List<string>();
    private Transform m_tower_root;                     // 地图根节点
    private GameObject m_obj_rotate;            // 可控制旋转和缩放的节点
    
    /// <summary>
    /// Holds the finish callback of the current single-map load so that the asynchronous generation
    /// callback can invoke it.
    /// </summary>
    private Action on_map_loaded;
    /// <summary>
    /// True while the StartLoadMap coroutine runs, so LoadMap never starts a second one.
    /// </summary>
    private bool m_loading_map;
    /// <summary>
    /// Set when LoadOneMap starts and cleared by the completion path. LoadOneMap polls it to know
    /// when to return.
    /// </summary>
    private bool m_loading_one_map;

    private List<PveMapUITouch> m_touchs = new List<PveMapUITouch>();
    private List<Action> m_finishs = new List<Action>();
    void Start()
    {
        // The camera stays off until a map has been built.
        m_camera_map.enabled = false;
    }

    public void LoadPvpMap(string map_name, PveMapUITouch touch, Action on_finish = null)
    {
        m_map_name = map_name;
        UIManager.Instance.LoadPvpMapInfo(
            m_map_name,
            (MapInfo map_info1, MapInfo map_info2) =>
            {
                if (m_obj_rotate != null)
                {
                    // Destroying the rotate root also destroys the previous tower root, which is
                    // parented under it.
                    Destroy(m_obj_rotate);
                    m_tower_root = null;
                }
                m_camera_map.enabled = true;
                m_tower_root = new GameObject("MapGameObject").transform;
                m_tower_root.parent = this.transform;
                m_tower_root.localPosition = Vector3.zero;
                UIManager.Instance.MapGenerate(
                    map_info1,
                    m_tower_root,
                    () =>
                    {
                        // The second map is generated only after the first has finished, and both
                        // share m_tower_root.
                        UIManager.Instance.MapGenerate(
                            map_info2,
                            m_tower_root,
                            () =>
                            {
                                m_obj_rotate = new GameObject("RoateRoot");
                                m_obj_rotate.transform.parent = this.transform;
                                // The map centre's x and y become world x and z. For a centre of
                                // (10, 20), the node is placed at local (10, 0, 20).
                                m_obj_rotate.transform.localPosition = new Vector3(map_info1.MapCenterPos.x, 0, map_info1.MapCenterPos.y); ;

                                // Setting parent keeps the world position, so the tower root ends
                                // up at local (-10, 0, -20). Once the rotate node is zeroed under
                                // the look-at object, the map centre sits on the pivot.
                                m_tower_root.parent = m_obj_rotate.transform;

                                touch.m_obj_rotate = m_obj_rotate;
                                m_obj_rotate.transform.parent = touch.m_obj_lookat.transform;
                                m_obj_rotate.transform.localPosition = Vector3.zero;
                                touch.InitCameraPos(map_info1.MapCenterPos.x, map_info1.MapCenterPos.y);

                                BattleRegion region = XUtility.AddMissingComponent<BattleRegion>(m_tower_root.gameObject);

                                int player_id = PlayerSystem.Instance.m_player.m_player_id;
                                int player_on_left = (int)PvpSystem.Instance.m_battle_field.user_info[player_id].map_left;
                                // A map_left value of 0 makes map_info1 the player's own map; any
                                // other value selects map_info2.
                                MapInfo mymap = player_on_left == 0 ? map_info1 : map_info2;
                                MapInfo other_map = player_on_left == 0 ? map_info2 : map_info1;
                                region.Init(player_on_left, m_tower_root, mymap, other_map);

                                if (on_finish != null)
                                {
                                    on_finish();
                                }
                            });
                    });
            }, false
        );
    }

    //------------------------------------------------------------------------------------------
    public void LoadMap(string map_name, PveMapUITouch touch, System.Action on_finish = null)
    {
        m_map_names.Add(map_name);
        m_touchs.Add(touch);
        m_finishs.Add(on_finish);

        // When a load is already running, the coroutine's loop picks up the new entry, so a new
        // coroutine is started only from an idle state.
        if (!m_loading_map)
        {
            StartCoroutine(StartLoadMap());
        }
    }

    IEnumerator StartLoadMap()
    {
        m_loading_map = true;
        while (m_map_names.Count > 0)
        {
            string map_name = m_map_names[0];
            PveMapUITouch touch = m_touchs[0];
            Action on_finish = m_finishs[0];

            // Unity runs the nested coroutine to completion before continuing, so requests are
            // built strictly in order.
            yield return LoadOneMap(map_name, touch, on_finish);

            // All three lists are trimmed together to keep their indices aligned.
            m_map_names.RemoveAt(0);
            m_touchs.RemoveAt(0);
            m_finishs.RemoveAt(0);
        }
        m_loading_map = false;
    }

    IEnumerator LoadOneMap(string map_name, PveMapUITouch touch, Action on_finish)
    {
        m_loading_one_map = true;
        on_map_loaded = on_finish;
        
        // Reuse path: the same map is already built. The hidden root is reactivated and the
        // callback runs synchronously, leaving the flag false so the wait loop exits at once.
        if (m_map_name.Equals(map_name) && m_obj_rotate != null)
        {
            m_camera_map.enabled = true;
            m_tower_root.gameObject.SetActive(true);            
            touch.m_obj_rotate = m_obj_rotate;
            if (on_map_loaded != null)
            {
                on_map_loaded();
            }
            m_loading_one_map = false;
        }
        else
        {
            // The old scene is discarded before the new map info is requested.
            if (m_obj_rotate != null)
            {
                Destroy(m_obj_rotate);
                m_obj_rotate = null;
            }

            m_map_name = map_name;

            UIManager.Instance.LoadMapInfo(
                m_map_name,
                (map_info) =>
                {
                    m_camera_map.enabled = true;
                    if (m_obj_rotate != null)
                    {
                        Destroy(m_obj_rotate);
                        m_obj_rotate = null;
                    }

                    m_tower_root = new GameObject("MapGameObject").transform;
                    m_tower_root.parent = this.transform;
                    m_tower_root.localPosition = Vector3.zero;
                    UIManager.Instance.MapGenerate(
                        map_info,
                        m_tower_root,
                        () =>
                        {
                            if (m_obj_rotate != null)
                            {
                                Destroy(m_obj_rotate);
                                m_obj_rotate = null;
                            }

                            m_obj_rotate = new GameObject("RoateRoot");
                            m_obj_rotate.transform.parent = this.transform;
                            m_obj_rotate.transform.localPosition = new Vector3(map_info.MapCenterPos.x, 0, map_info.MapCenterPos.y); ;

                            m_tower_root.parent = m_obj_rotate.transform;

                            touch.m_obj_rotate = m_obj_rotate;
                            m_obj_rotate.transform.parent = touch.m_obj_lookat.transform;
                            m_obj_rotate.transform.localPosition = Vector3.zero;
                            touch.InitCameraPos(map_info.MapCenterPos.x, map_info.MapCenterPos.y);

                            if (on_map_loaded != null)
                            {
                                on_map_loaded();
                            }

                            // Clearing the flag releases the polling loop below.
                            m_loading_one_map = false;
                        });
                }
                ,true
                );
        }

        // Completion is seen up to 0.2 seconds late. If the generation callback never fires, this
        // loop and the whole queue stay blocked.
        while (m_loading_one_map)
        {
            yield return new WaitForSeconds(0.2f);
        }
    }
    //------------------------------------------------------------------------------------------

    public void ClearMap()
    {
        m_camera_map.enabled = false;
        // Requires a map to have been built, since m_tower_root is dereferenced. The scene is
        // hidden rather than destroyed, so LoadOneMap can reactivate it for the same map.
        m_tower_root.gameObject.SetActive(false);
    }
}
