/*
 * Panel with no behaviour of its own; opening and closing only run the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPlayerUpController : UIController
{
    void Start()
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
}
