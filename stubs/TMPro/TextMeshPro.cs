// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI: a UI text that holds its text and colour
// and draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
