/*
 * A crystal purchase prompt: Init shows the price with the "Crystal" sprite and makes the prompt
 * visible. OK runs the caller-supplied Action_OnclickOk and then hides the prompt, and Cancel only
 * hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PvpBuyIcon : MonoBehaviour
{
    public Button Button_Ok;
    public Button Button_Cancel;
    public Image Image_Res;
    public Text Text_Number;

    /// <summary>
    /// Set by the caller before the prompt is confirmed; OnClickOk does nothing while this is null.
    /// </summary>
    public System.Action Action_OnclickOk;

    // Use this for initialization
    void Start()
    {
        Button_Ok.onClick.AddListener(OnClickOk);
        Button_Cancel.onClick.AddListener(OnClickCancel);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(int resourceNumber)
    {
        Image_Res.sprite = UIManager.GetSprite("Crystal");
        Text_Number.text = resourceNumber.ToString();
        this.gameObject.SetActive(true);
    }

    public void OnClickOk()
    {
        if (Action_OnclickOk != null)
        {
            Action_OnclickOk();
            this.gameObject.SetActive(false);
        }
    }

    public void OnClickCancel()
    {
        this.gameObject.SetActive(false);
    }
}
