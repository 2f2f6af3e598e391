// Stand-in for the highlighting plug-in's camera component (Highlight): keeps the highlighters it draws an outline around.
using System.Collections.Generic;
using UnityEngine;

public class Highlight : MonoBehaviour
{
    public Color outLineColor = Color.white;

    public readonly List<Highlighter> highlighters = new List<Highlighter>();

    public void AddHighlighter(Highlighter highlighter)
    {
        if (highlighter != null && !highlighters.Contains(highlighter))
            highlighters.Add(highlighter);
    }

    public void RemoveHighlighter(Highlighter highlighter)
    {
        highlighters.Remove(highlighter);
    }
}
