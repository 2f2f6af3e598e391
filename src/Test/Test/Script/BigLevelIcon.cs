/*
 * Level marker mesh that can be darkened through its material.
 */
using UnityEngine;
using DG.Tweening;

public class BigLevelIcon : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
    public void ToBlack(bool black) {
        var renderer = GetComponent<MeshRenderer>();
        // sharedMaterial is the material asset shared by every renderer that uses it, so this
        // changes all of them, not just this icon. _Metallic is 0.3 when black and 0 otherwise.
        renderer.sharedMaterial.SetFloat("_Metallic", black ? 0.3f : 0f);
    }

    public void Blink() {
        var renderer = GetComponent<MeshRenderer>();
    }
}
