// Stand-in for TextMeshPro's text component, so that the game's scripts can run without it: it
// keeps the text it is given for the host to show.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }
    }
}
