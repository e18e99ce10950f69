// Stand-in for TextMeshPro (TMPro): not the package, only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text;
        public float lineSpacing;
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The caption shows the chosen option.</summary>
    public class TMP_Dropdown : Selectable
    {
        int mValue;
        public List<string> options = new List<string>();
        public TMP_Text captionText;

        public int value
        {
            get { return mValue; }
            set { mValue = value; if (captionText != null) captionText.text = options[value]; }
        }

        public void ClearOptions() { options.Clear(); }
        public void AddOptions(List<string> options) { this.options.AddRange(options); }
    }
}
