// Stand-in for the TextMeshPro add-on's UI text: prints its text, with the object's path, as it changes.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        string value = "";
        public Color color = Color.white;
        public string text { get => value; set => this.value = Display.Show(this, this.value, value); }
    }
}
