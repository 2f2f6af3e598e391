/*
 * Opens the monster pokedex page for the id given to Init when its button is clicked, passing that
 * id as the panel's single context.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokedexInfoButton : MonoBehaviour
{
    public Button Button_Pokedex;
    public int PokedexId;
    void Start()
    {
        if (Button_Pokedex != null)
        { 
            Button_Pokedex.onClick.AddListener(OnClickButtonPokedex);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init(int prodexID)
    {
        PokedexId = prodexID;
    }

    void OnClickButtonPokedex()
    {
        // An id of 0 is treated as unset: an error is logged and no panel opens.
        if (PokedexId == 0)
        {
            Debug.LogError("图鉴id为0");
        }
        else
        {
            UIManager.Open(UIPanel.PokedexEnemy, new object[] { PokedexId});
        }
    }
}
