// Stand-in for TextMeshPro's text components: TMP_Text, TextMeshProUGUI and TMP_InputField (text and colour only).
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text = "";
    }
}
