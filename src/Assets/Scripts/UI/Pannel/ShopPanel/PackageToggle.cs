/*
 * Pairs a name text with a PlayerModel.IntroduceGift value; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;

public class PackageToggle:MonoBehaviour
{
    public Text PackageName;
    public PlayerModel.IntroduceGift Package;
}
