/*
 * Holds the tower pokedex page, which only wires its close button to close itself and passes open
 * and close on to the base controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokedexTowerController : UIController
{
    public Button Button_Close;

    void Start()
    {
        Button_Close.onClick.AddListener(() => { UIManager.Close(UIPanel.PokedexTower); });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }
}
