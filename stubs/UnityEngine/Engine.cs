// Stand-in for the engine's player loop; its public members are the calls the host makes, not engine API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene builders by name, set by the host.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string SceneName { get; private set; }
        // Everything the stand-ins printed, for tests to read.
        public static readonly List<string> Printed = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<Object> toDestroy = new HashSet<Object>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static bool building;
        internal static int nextOrder, frame;
        internal static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Print(string line)
        {
            Console.WriteLine(line);
            Printed.Add(line);
        }

        // Registers a placeholder asset for Resources.Load; it leaves the scene.
        public static void Asset(string assetName, Object asset)
        {
            assets[assetName] = asset;
            if (asset is GameObject go) Leave(go.transform);
        }

        static void Leave(Transform t)
        {
            objects.Remove(t.gameObject);
            foreach (Transform c in t.children) Leave(c);
        }

        // Destroys the whole scene and runs the builder for the named one.
        public static void Load(string sceneName)
        {
            foreach (GameObject o in objects) Kill(o);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            SceneName = sceneName;
            Print("scene: " + sceneName);
            building = true;
            try { Scenes[sceneName](); }
            finally { building = false; }
            AwakenAll();
        }

        // Awake for an object active in the whole parent chain, once.
        internal static void Awaken(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakenAll()
        {
            if (building) return;
            foreach (MonoBehaviour b in behaviours.ToList()) Awaken(b);
        }

        internal static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        // Calls a message by name whether private or public; an exception is printed and the frame goes on.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Print("exception: " + e.InnerException); }
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (Live(b)) Send(b, message);
            }
        }

        // One frame: starts, physics, Update, coroutines, LateUpdate, destroys, then a pending scene load.
        public static void Step()
        {
            frame++;
            // Time advances by the fixed 0.02 s step each frame rather than by wall-clock time as
            // in Unity.
            Time.realtimeSinceStartup += Time.deltaTime;
            List<MonoBehaviour> fresh;
            while ((fresh = behaviours.Where(b => Live(b) && !b.started).OrderBy(b => b.order).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once each frame here, whereas Unity runs it zero or more
            // times per frame to keep pace with its fixed timestep.
            SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                // One started this frame already ran to its first yield.
                if (co.stopped || co.frame == frame || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Print("exception: " + e); more = false; }
                if (!more) coroutines.Remove(co);
            }
            SendAll("LateUpdate");
            foreach (Object o in toDestroy.ToList())
            {
                if (o is GameObject go)
                {
                    go.transform.parent?.children.Remove(go.transform);
                    Kill(go);
                }
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            toDestroy.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(co => co.owner.destroyed);
            Input.EndFrame();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                Load(next);
            }
        }

        /// <summary>
        /// Destruction only sets the flags here; unlike Unity, OnDisable and OnDestroy are never
        /// sent to the destroyed components.
        /// </summary>
        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) Kill(child.gameObject);
        }
    }
}
