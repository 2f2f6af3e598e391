/*
 * Progress bar that follows a tower's head on screen while the tower is built, filling over
 * costTime seconds of unpaused battle time. Init links the bar and the tower through
 * tower.BuildingBar. Update repositions the bar each frame and, once it is full, returns it to the
 * "UI" pool and clears that link.
 */
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
public class BattleBuildingBar : MonoBehaviour
{
    Transform Head;


    //进度条图片
    public Image img;

    RectTransform rectTransform;
    Camera gameCarema;
    Canvas canvas;

    float time;
    float totalTime;
    Tower tower;

    Battle battle;
    public void Init(Camera camera, Tower tower, int costTime, Battle battle)
    {
        gameCarema = camera;
        this.Head = tower.View.GetAttachTr(table.AttachPos.Head);
        this.tower = tower;
        tower.BuildingBar = base.transform;
        totalTime = costTime;
        time = 0;
        this.battle = battle;
        img.fillAmount = 0;
    }

    void Start()
    {
        canvas = GameObject.Find("UIRoot").GetComponent<Canvas>();
        rectTransform = base.transform as RectTransform;
    }

    void Update()
    {
        if (Head == null || gameCarema == null)
            return;
        //头顶的位置
        Vector3 wordPos = gameCarema.WorldToScreenPoint(Head.position);
        //偏移
        wordPos += new Vector3(0, 10, 0);
        // The head's screen position, moved 10 pixels up, is converted to a world point on the
        // UIRoot canvas so the bar sits above the tower.
        Vector3 targetPos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(((RectTransform)canvas.transform), wordPos, canvas.worldCamera, out targetPos))
        {
            //位置设置方式也可以用GameLocator.AdjustUiPosition();
            rectTransform.position = targetPos;
        }

        if (!battle.Pause)
        {
            time += Time.deltaTime;
            // E.g. with costTime 5, the fill is 0.5 after 2.5 unpaused seconds, and at 5 the bar
            // is despawned. Pausing stops the timer but not the repositioning.
            if (time >= totalTime)
            {

                PoolManager.Pools["UI"].Despawn(base.transform);
                img.fillAmount = 1;
                tower.BuildingBar = null;
            }

            img.fillAmount = (time / totalTime);
        }

    }
}
