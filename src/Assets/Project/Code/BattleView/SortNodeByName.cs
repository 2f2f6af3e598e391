/*
 * Shows exactly one child of this node, chosen by index after sorting the children by the last
 * character of their names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortNodeByName : MonoBehaviour
{
    private List<Transform> sortedChildNode;

    public void SetOverlay(int overlayCount)
    {
        // The child list is built and sorted on the first call only, so children added later are
        // never included.
        if (sortedChildNode == null)
        {
            sortedChildNode = new List<Transform>();
            for (int i = 0; i < this.transform.childCount; i++)
            {
                sortedChildNode.Add(this.transform.GetChild(i));
            }

            // Compares single characters, so names ending in 1, 2, 3 sort in that order. Any
            // earlier digits are ignored.
            sortedChildNode.Sort((a, b) =>
            {
                char aN = a.gameObject.name[a.gameObject.name.Length - 1];
                char bN = b.gameObject.name[b.gameObject.name.Length - 1];
                return aN.CompareTo(bN);
            }); 
        }

        // overlayCount 0 shows the first sorted child. A value outside the range hides every
        // child.
        for (int i = 0; i < sortedChildNode.Count; ++i)
        {
            sortedChildNode[i].gameObject.SetActive(i == overlayCount);
        }
    }
}
