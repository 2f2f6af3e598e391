/*
 * Shows a PVP treasure box slot in one of three states read from PvpSystem by index. While the
 * tips button is held, it shows an open or lock tip that depends on the state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureBoxStatus : MonoBehaviour
{
    public GameObject Obj_Lock;
    public GameObject Obj_Empty;
    public GameObject Obj_AlreadyGet;
    public Button Button_Tips;

    public GameObject Obj_TipsOpen;
    public GameObject Obj_TipsLock;

    public int Status;
    public int Index;

    void Start()
    {
        // Without a tips button, pressing the slot shows no tip.
        if (Button_Tips != null)
        {
            EventTriggerListener.Get(Button_Tips.gameObject).onDown = OnPointDown;
            EventTriggerListener.Get(Button_Tips.gameObject).onUp = OnPointUp;
        }
    }

    void Update()
    {
    }

    public void Init(int index)
    {
        Index = index;
        // Status is read once here, so a later change in PvpSystem shows only after another Init
        // call. Status 0 shows the empty object, 1 the already-got object and 2 the lock object.
        Status = (int)PvpSystem.Instance.TreasureBoxDic[Index].status;
        if (Status == 0)
        {
            Obj_Lock.SetActive(false);
            Obj_Empty.SetActive(true);
            Obj_AlreadyGet.SetActive(false);
        }
        else if (Status == 1)
        {
            Obj_Lock.SetActive(false);
            Obj_Empty.SetActive(false);
            Obj_AlreadyGet.SetActive(true);
        }
        else if (Status == 2)
        {
            Obj_Lock.SetActive(true);
            Obj_Empty.SetActive(false);
            Obj_AlreadyGet.SetActive(false);
        }
    }

    /// <summary>
    /// Status 0 shows the lock tip and 1 the open tip. Any other status changes nothing.
    /// </summary>
    public void OnPointDown(GameObject go)
    {
        if (Status == 0)
        {
            Obj_TipsOpen.SetActive(false);
            Obj_TipsLock.SetActive(true);
        }
        else if (Status == 1)
        {
            Obj_TipsOpen.SetActive(true);
            Obj_TipsLock.SetActive(false);
        }
    }

    public void OnPointUp(GameObject go)
    {
        // Releasing the button hides both tips.
        Obj_TipsOpen.SetActive(false);
        Obj_TipsLock.SetActive(false);
    }
}
