// Stand-in for the engine's UI components: Text prints as it changes, Image and CanvasScaler keep their values.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";
        public string text { get => value; set => this.value = Display.Show(this, this.value, value); }
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
