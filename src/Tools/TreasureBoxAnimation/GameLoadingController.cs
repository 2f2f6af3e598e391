using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading界面
/// </summary>
public class GameLoadingController : UIController
{
    
}
