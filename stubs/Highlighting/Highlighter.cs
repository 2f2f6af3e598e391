// Stand-in for the highlighting plug-in's Highlighter: marks an object that a Highlight camera can outline.
using UnityEngine;

public class Highlighter : MonoBehaviour
{
}
