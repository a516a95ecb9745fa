// A plain stand-in for TextMeshPro's UI text: not the engine. A shown text prints "NAME: TEXT" on
// the host's screen when it appears or its text changes.
using System;
using UnityEngine;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Bold = 1, Underline = 4
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public FontStyles fontStyle;
    }
}
