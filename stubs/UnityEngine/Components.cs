// Stand-in for the engine's camera, audio, animator and rendering components; they keep their values
// and print what a player would see or hear.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// main is the first enabled Camera on an active object in creation order; Unity's Camera.main
    /// instead requires the MainCamera tag.
    /// </summary>
    public class Camera : Behaviour
    {
        // The first active camera.
        public static Camera main =>
            Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500, spatialBlend, dopplerLevel = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never returns to false here; Unity clears it when a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Engine.Print("sound: " + clip?.name);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    // Prints its text, with the object's path, whenever it changes to a non-empty one.
    public class TextMesh : Component
    {
        string value = "";
        public bool richText;
        public string text { get => value; set => this.value = Display.Show(this, this.value, value); }
    }

    internal static class Display
    {
        internal static string Show(Component c, string old, string text)
        {
            if (!string.IsNullOrEmpty(text) && text != old)
            {
                var names = new List<string>();
                for (Transform t = c.transform; t != null; t = t.parent) names.Insert(0, t.name);
                Engine.Print(string.Join("/", names) + ": " + text);
            }
            return text;
        }
    }
}
