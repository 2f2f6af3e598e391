/*
 * Upper-cases the text of each listed UI Text once at start, and only when Symbol is set and
 * Setting.Language is English.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class XTextUpper : MonoBehaviour
{
    public List<Text> ChangeList; 
    public bool Symbol;
    // Use this for initialization
    void Start()
    {
        if(Symbol && ChangeList.Count>0 && Setting.Language == LanguageType.English)
        {
            for (int num = 0; num < ChangeList.Count;++num)
            {
                // Later changes to these texts are not upper-cased.
                ChangeList[num].text = ChangeList[num].text.ToUpper();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
