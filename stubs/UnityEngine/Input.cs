// Stand-in for the engine's input, time, cursor and screen; the host sets what is held.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space, Escape,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static float mouseX, mouseY;

        // Host call: the keys are pressed now and held, with the mouse axes, until the next call.
        public static void Hold(IEnumerable<KeyCode> keys, float mx = 0, float my = 0)
        {
            var next = new HashSet<KeyCode>(keys);
            held.ExceptWith(next);
            up.UnionWith(held);
            held = next;
            down = new HashSet<KeyCode>(next);
            mouseX = mx;
            mouseY = my;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        // True on the first frame after the release.
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Only the two mouse axes are read, and they hold the value given to Hold; any other axis,
        /// such as Horizontal, gives 0, unlike Unity's configured axes.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse X" ? mouseX : axis == "Mouse Y" ? mouseY : 0;
    }

    public static class Time
    {
        /// <summary>
        /// This is a fixed value, while in Unity deltaTime is the measured duration of each frame.
        /// </summary>
        public static readonly float deltaTime = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        // The host may set it.
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("warning: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Resources
    {
        // Assets the host registered by name.
        public static Object Load(string path) => Engine.assets.TryGetValue(path, out Object o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}
