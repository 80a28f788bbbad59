// Stand-in for TextMesh Pro's text component: its text and colour. Plain: the text renderer of the
// engine stand-in prints it.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component, IShownText
    {
        public string text { get; set; }

        public Color color { get; set; }
    }
}
